extern alias server;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;
using GameServer = server::GameServerStandIn;

// One player session in-process: the game server stand-in and a content server of the test serving stubs/content, each
// on a free loopback port, and the player from its first scene, as a new player (empty data folder) unless told.
public class GameSession : IDisposable
{
    public readonly GameServer server = new GameServer { Log = _ => { } };
    readonly ContentServer content = new ContentServer(contentDir);
    public List<string> fetched => content.fetched;
    static readonly string stubs = Path.Combine(Path.GetDirectoryName(here()), "..", "stubs"), contentDir = Path.Combine(stubs, "content");

    static string here([CallerFilePath] string path = null) => path;

    // The replies file that ships with the server stand-in: a new player reaches a location.
    public static readonly string Replies = Path.Combine(stubs, "Server", "replies.txt");

    public GameSession(string replies, string data = null)
    {
        int serverPort = server.Start(0, replies);
        EnginePlayer.Reset();
        // A new process: the managers' singletons are gone, and AssetBundleManager's folders (fixed by the first data
        // folder of the process) hold no bundle yet.
        NetworkManagerAsync.instance = null;
        typeof(ScreenManager).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        typeof(AccountManager).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        Scenes.register(new PlayerSettings { serverPort = serverPort, content = "127.0.0.1:" + content.port + "/res", data = data ?? Directory.CreateTempSubdirectory("player").FullName });
        if (data == null)
            foreach (string dir in new[] { AssetBundleManager.assetBundlesFolder, AssetBundleManager.tmpDownloadFolder })
            {
                if (Directory.Exists(dir)) Directory.Delete(dir, true);
                Directory.CreateDirectory(dir);
            }
        Directory.CreateDirectory(AssetBundleManager.assetBundlesTexturesFolder);
        EnginePlayer.LoadFirstScene(Scenes.First);
    }

    public void Dispose()
    {
        server.Stop();
        content.Dispose();
        EnginePlayer.Reset();
        Resources.Provider = null;
    }

    public static List<string> labels() => PlayerCommands.labels("UI Root (2D)");

    public static void until(Func<bool> done, string what, float seconds = 20) =>
        Assert.True(PlayerCommands.waitFor(done, seconds), "timed out waiting for " + what + "; UI:\n" + PlayerCommands.dump());

    public static void shows(params string[] texts) => until(() => !texts.Except(labels()).Any(), string.Join(", ", texts));

    // Clicks the button (the test fails where there is none) and lets its frames run.
    public static void click(string name)
    {
        Assert.True(PlayerCommands.click(name) != null, "no button " + name + "; UI:\n" + PlayerCommands.dump());
        PlayerCommands.wait(0.1f);
    }

    public static void on(ScreenParent screen) => until(() => ScreenManager.Instance?.getCurrentScreen() == screen, screen.GetType().Name);

    // The player from the first scene through the start screen (name typed, start clicked) to the location screen.
    public GameSession toLocation()
    {
        until(() => GameObject.Find("heroName") != null, "the start screen");
        PlayerCommands.type("heroName", "Bob");
        PlayerCommands.click("start");
        on(ScreenLocation.Instance);
        return this;
    }

    public string[] received()
    {
        lock (server.Received) return server.Received.ToArray();
    }

    public void send(params string[] packets)
    {
        foreach (string p in packets) server.Send(p);
    }

    // What the player does, then frames until the server receives a packet of that type; returns it as "TYPE JSON".
    public string request(string type, Action act)
    {
        lock (server.Received) server.Received.Clear();
        act();
        until(() => received().Any(p => p.StartsWith(type + " ")), type);
        return received().First(p => p.StartsWith(type + " "));
    }
}
