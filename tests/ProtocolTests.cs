extern alias server;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using GameServer = server::GameServerStandIn;

[Collection("engine")]
public class ProtocolTests : IDisposable
{
    private readonly GameServer server = new GameServer();
    private readonly ConnectUrl url = ConnectUrl.URL;

    public ProtocolTests()
    {
        EnginePlayer.Reset();
        EnginePlayer.PersistentDataPath = Directory.CreateTempSubdirectory("protocol").FullName;
        server.Log = _ => { };
        ConnectUrl.URL = new ConnectUrl("127.0.0.1", server.Start(0, null));
    }

    public void Dispose()
    {
        server.Stop();
        EnginePlayer.Reset();
        ConnectUrl.URL = url;
    }

    // Frames until the condition holds, for at most ten seconds.
    private static void runUntil(Func<bool> done)
    {
        var clock = Stopwatch.StartNew();
        while (!done())
        {
            Assert.True(clock.Elapsed < TimeSpan.FromSeconds(10), "timed out");
            EnginePlayer.Frame(0.05f);
            System.Threading.Thread.Sleep(5);
        }
    }

    private string[] received()
    {
        lock (server.Received)
        {
            return server.Received.ToArray();
        }
    }

    // The objects of the first scene that the start looks up: the UI root with its panels, and the object that holds
    // NetworkManagerAsync, ScreenManager, LocationSizeSetup and the fonts; the Weapons and Audio bundles ScreenManager
    // opens; the Init scene that the connect shows. The managers' singletons are those of a new process.
    private static void startClient()
    {
        foreach (string name in new[] { "Weapons", "Audio" })
        {
            File.WriteAllBytes(AssetBundleManager.getFullAssetBundleName(name, AssetBundleManager.isHvAsset(name)), new byte[1]);
        }
        EnginePlayer.RegisterScene("Init", () => { });
        var root = new GameObject("UI Root (2D)");
        root.AddComponent<UIRoot>();
        foreach (string panel in new[] { "Panel", "PanelMsgBox", "PanelBackground" })
        {
            new GameObject(panel).AddComponent<UIPanel>().transform.parent = root.transform;
        }
        NetworkManagerAsync.instance = null;
        typeof(ScreenManager).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        var network = new GameObject("NetworkManager");
        network.AddComponent<LocationSizeSetup>();
        foreach (FontName font in Enum.GetValues<FontName>())
        {
            network.AddComponent<CustomFont>().fontName = font;
        }
        network.AddComponent<ScreenManager>();
        network.AddComponent<NetworkManagerAsync>();
    }

    // What a new process starts with: RevisionManager has read nothing yet.
    private static void restartRevisionManager()
    {
        const BindingFlags statics = BindingFlags.NonPublic | BindingFlags.Static;
        typeof(RevisionManager).GetField("loaded", statics).SetValue(null, false);
        typeof(RevisionManager).GetField("present", statics).SetValue(null, false);
        typeof(RevisionManager).GetField("revision", statics).SetValue(null, 0L);
        ((Dictionary<string, Packet>)typeof(RevisionManager).GetField("saved", statics).GetValue(null)).Clear();
    }

    [Fact]
    public void PacketsGoBothWaysAndTheKeptOnesSurviveARestart()
    {
        restartRevisionManager();
        startClient();
        runUntil(() => received().Any(p => p.StartsWith("HELLO ")));
        string[] first = received();
        Assert.Contains(first, p => p.StartsWith("INIT_INFO {") && p.Contains("\"screenWidth\":800"));
        Assert.Contains(first, p => p.StartsWith("REVISION {") && p.Contains("\"revision\":0"));
        Assert.Contains(first, p => p.StartsWith("HELLO {") && p.Contains("\"data\":\"yep\""));

        // The revision diff: three kinds of data to keep, then the revision that ends it.
        server.Send("LOCATION_NAME {\"locationId\":7,\"locationName\":\"Mill\",\"imageName\":\"mill.png\",\"sceneId\":3,\"minLevel\":2}");
        server.Send("SHOP {\"shopId\":7,\"factorBuy\":1.5,\"factorSell\":0.5,\"factorPlatinaBuy\":1,\"factorPlatinaSell\":1,\"types\":[11,12]}");
        server.Send("QUEST {\"questId\":3,\"questName\":\"Rats\",\"caption\":\"Go down\\nto the cellar\",\"locationId\":7}");
        server.Send("REVISION {\"revision\":5}");
        runUntil(() => RevisionManager.isRevisionPresent());
        assertKept();

        // A new start: the session state is gone, and what was kept is read from the file and played again,
        new PacketRelogin().doJob(null);
        LocationManager.Instance.getLocation(7).Name = "unknown";
        Assert.Null(UserState.Instance.getQuest(3));
        restartRevisionManager();
        RevisionManager.loadDiff(null);
        assertKept();
        // and the next hello asks for what changed since the kept revision.
        RevisionManager.startDiff();
        runUntil(() => received().Any(p => p.StartsWith("REVISION {") && p.Contains("\"revision\":5")));
    }

    private static void assertKept()
    {
        Location mill = LocationManager.Instance.getLocation(7);
        Assert.Equal(("Mill", "mill.png", 3, 2), (mill.Name, mill.ImageName, mill.sceneId, mill.MinLevel));
        Shop shop = ShopManager.Instance.getShop(7);
        Assert.Equal((1.5f, 0.5f), (shop.factorBuy, shop.factorSell));
        Assert.Equal("Go down\nto the cellar", UserState.Instance.getQuest(3).caption);
    }
}
