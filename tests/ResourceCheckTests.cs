using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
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
    readonly HttpListener server = new HttpListener();
    readonly List<string> fetched = new List<string>();
    readonly string served = Directory.CreateTempSubdirectory("content").FullName + "/res/003/Android/";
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
        Directory.CreateDirectory(served);
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        AssetBundleManager.hosts[0] = AssetBundleManager.hosts[1] = "127.0.0.1:" + port + "/res";
        server.Prefixes.Add("http://127.0.0.1:" + port + "/");
        server.Start();
        new Thread(serve) { IsBackground = true }.Start();
        Console.SetOut(log);
    }

    public void Dispose()
    {
        Console.SetOut(console);
        Resources.Provider = null;
        if (server.IsListening) server.Stop();
    }

    // Files of the served folder, whole (HEAD and GET); the GETs are noted.
    void serve()
    {
        while (server.IsListening)
        {
            HttpListenerContext c;
            try { c = server.GetContext(); } catch (Exception) { return; }
            string path = c.Request.Url.AbsolutePath, file = served + Path.GetFileName(path);
            if (!path.StartsWith("/res/003/Android/") || !File.Exists(file)) c.Response.StatusCode = 404;
            else
            {
                byte[] bytes = File.ReadAllBytes(file);
                c.Response.ContentLength64 = bytes.Length;
                if (c.Request.HttpMethod == "GET")
                {
                    lock (fetched) fetched.Add(Path.GetFileName(file));
                    c.Response.OutputStream.Write(bytes, 0, bytes.Length);
                }
            }
            c.Response.Close();
        }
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

    // The player from its first scene until the Start scene (or 10 seconds); returns the zips fetched on the way.
    List<string> start()
    {
        lock (fetched) fetched.Clear();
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
        for (DateTime end = DateTime.Now.AddSeconds(10); Application.loadedLevelName != "Start" && DateTime.Now < end; Thread.Sleep(1))
            EnginePlayer.Frame(0.02f);
        lock (fetched) return fetched.FindAll(f => f.EndsWith(".zip"));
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
        server.Stop();
        Assert.Empty(start());
        Assert.Equal("Start", Application.loadedLevelName);
        Assert.Contains("Error: Download Asset Bundle list.", log.ToString());
    }
}
