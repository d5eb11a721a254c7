using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The first scenes against a content server of the test: CheckResources fetches the bundle table, ResourceLoading
// downloads, unzips and records what is missing, then the Start scene loads.
[Collection("engine")]
public class ResourceCheckTests : IDisposable
{
    readonly string served = Directory.CreateTempSubdirectory("content").FullName + "/";
    readonly ContentServer server;
    readonly TextWriter console = Console.Out;
    readonly StringWriter log = new StringWriter();

    public ResourceCheckTests()
    {
        EnginePlayer.PersistentDataPath = Directory.CreateTempSubdirectory("player").FullName;
        // AssetBundleManager keeps the folders of the first data path it saw: they are emptied here.
        foreach (string dir in new[] { AssetBundleManager.assetBundlesFolder, AssetBundleManager.tmpDownloadFolder })
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
        Directory.CreateDirectory(AssetBundleManager.assetBundlesTexturesFolder);
        Directory.CreateDirectory(AssetBundleManager.tmpDownloadFolder);
        server = new ContentServer(served);
        served += "res/003/Android/";
        Directory.CreateDirectory(served);
        AssetBundleManager.hosts[0] = AssetBundleManager.hosts[1] = "127.0.0.1:" + server.port + "/res";
        Console.SetOut(log);
    }

    public void Dispose()
    {
        Console.SetOut(console);
        Resources.Provider = null;
        server.Dispose();
    }

    // A placeholder bundle zipped with the client's Zipper2; its table line: level;name;CRC-32 of the bundle;zip size.
    string bundle(string name, string ext, string content)
    {
        string file = Directory.CreateTempSubdirectory("bundle").FullName + "/" + name + ".Android" + ext;
        File.WriteAllText(file, content);
        string zip = served + Path.GetFileName(file) + ".zip";
        Zipper2.zipFiles(zip, new[] { file });
        using (var z = new ZipFile(zip)) return "1;" + name + ";" + (uint)z[0].Crc + ";" + new FileInfo(zip).Length;
    }

    void table(params string[] lines) => File.WriteAllText(served + "AssetBundlesTable.tbl", string.Join("\n", lines) + "\n");

    static string crc(string line) => line.Split(';')[2];

    static GameObject obj(string name, GameObject parent, params Type[] components)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.parent = parent.transform;
        foreach (Type type in components) go.AddComponent(type);
        return go;
    }

    // What these scenes load from Resources: the settings UISettings reads, and the prefabs with what their scripts find.
    static Object resource(string path, Type type)
    {
        switch (path)
        {
            case "settings": return new TextAsset("[PlayerSettings]\nUIOrientation=LandscapeLeft\n");
            case "Prefabs/MissingAssetBundles": return obj("MissingAssetBundles", null, typeof(MissingAssetBundles));
            case "Prefabs/UI/MessageWindow": return Scenes.resource(path, type);
            case "Prefabs/UI/ProgressWindow":
                GameObject window = obj("ProgressWindow", null, typeof(ProgressWindow));
                obj("Label", obj("Progress Bar", window, typeof(UISlider)), typeof(UILabel));
                obj("LabelCount", window, typeof(UILabel));
                return window;
        }
        return null;
    }

    // The UI that ResourceLoading instantiates: the root and the window panel's anchors.
    static GameObject gui()
    {
        GameObject root = obj("UI Root 2D Resources", null, typeof(UIRoot), typeof(EMUI));
        GameObject panel = obj("WindowPanel", root);
        obj("AnchorTop", panel, typeof(UIAnchor));
        obj("AnchorBottom", panel, typeof(UIAnchor));
        return root;
    }

    // The player from its first scene until the Start scene or the message window (or 30 seconds); returns the zips
    // fetched on the way.
    List<string> start()
    {
        lock (server.fetched) server.fetched.Clear();
        EnginePlayer.Reset();
        Resources.Provider = resource;
        EnginePlayer.RegisterScene("CheckResources", () =>
        {
            obj("InfoText", null, typeof(GUIText));
            obj("CheckResources", null, typeof(CheckResources));
        });
        EnginePlayer.RegisterScene("ResourceLoading", () =>
        {
            GameObject main = obj("Main", null, typeof(UISettings));
            main.AddComponent<ResourceLoading>().guiPrototype = gui();
        });
        EnginePlayer.RegisterScene("Start", null);
        EnginePlayer.LoadFirstScene("CheckResources");
        for (DateTime end = DateTime.Now.AddSeconds(30); Application.loadedLevelName != "Start" && GameObject.Find("MessageWindow") == null && DateTime.Now < end; Thread.Sleep(1))
            EnginePlayer.Frame(0.02f);
        lock (server.fetched) return server.fetched.FindAll(f => f.EndsWith(".zip"));
    }

    static string abInfo() => File.ReadAllText(AssetBundleManager.assetBudlesInfoFileName);

    [Fact]
    public void MissingBundlesAreDownloadedUnzippedAndRecordedAndTheNextStartDownloadsNothing()
    {
        string audio = bundle("Audio", ".unity3d", "audio"), weapons = bundle("Weapons", ".unity3dwi", "weapons");
        table(audio, weapons);

        Assert.Equal(new[] { "Audio.Android.unity3d.zip", "Weapons.Android.unity3dwi.zip" }, start());
        Assert.Equal("Start", Application.loadedLevelName);
        Assert.Equal("audio", File.ReadAllText(AssetBundleManager.getFullAssetBundleName("Audio")));
        Assert.Equal("weapons", File.ReadAllText(AssetBundleManager.getFullAssetBundleName1("Weapons")));
        Assert.Equal("Audio=" + crc(audio) + "\nWeapons=" + crc(weapons) + "\n", abInfo());
        Assert.Empty(Directory.GetFiles(AssetBundleManager.tmpDownloadFolder, "*.zip"));

        Assert.Empty(start());
        Assert.Equal("Start", Application.loadedLevelName);
    }

    [Fact]
    public void ABundleWhoseCrcChangedIsDownloadedAgainAndAServerDownIsLogged()
    {
        string audio = bundle("Audio", ".unity3d", "audio");
        table(audio, bundle("Weapons", ".unity3dwi", "weapons"));
        start();
        // The new table has the same size as the old one, as a changed CRC mostly leaves it.
        string weapons = bundle("Weapons", ".unity3dwi", "weapons2");
        table(audio, weapons);

        Assert.Equal(new[] { "Weapons.Android.unity3dwi.zip" }, start());
        Assert.Equal("weapons2", File.ReadAllText(AssetBundleManager.getFullAssetBundleName1("Weapons")));
        Assert.Equal("Audio=" + crc(audio) + "\nWeapons=" + crc(weapons) + "\n", abInfo());

        // Without the table the check finds nothing missing: the error is logged and the Start scene loads.
        server.Dispose();
        Assert.Empty(start());
        Assert.Equal("Start", Application.loadedLevelName);
        Assert.Contains("Error: Download Asset Bundle list.", log.ToString());
    }

    [Fact]
    public void ABundleCutShortTwiceIsNotRecordedAndTheConnectionErrorComesUp()
    {
        string audio = bundle("Audio", ".unity3d", "audio");
        table(audio, bundle("Weapons", ".unity3dwi", "weapons"));
        server.cut = "Weapons.Android.unity3dwi.zip";

        Assert.Equal(new[] { "Audio.Android.unity3d.zip", "Weapons.Android.unity3dwi.zip", "Weapons.Android.unity3dwi.zip" }, start());
        Assert.Equal("ResourceLoading", Application.loadedLevelName);
        Assert.Equal("Connecting_error", GameObject.Find("MessageLabel").GetComponent<UILabel>().text);
        Assert.Equal("Audio=" + crc(audio) + "\n", abInfo());
    }
}
