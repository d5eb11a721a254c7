// Stands in for the Unity player program: its settings, the first scene, the frame loop, and commands typed on standard
// input in place of touches (see PlayerCommands).
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.IO;
using System.Threading;
using UnityEngine;

// --server HOST:PORT, --content HOST:PORT/PATH, --data DIR, --screen WxH.
public class PlayerSettings
{
    public string serverHost = "127.0.0.1";
    public int serverPort = 4504;
    public string content = "127.0.0.1:8000/res";
    public string data = "playerdata";
    public int width = 800, height = 480;

    public static PlayerSettings parse(string[] args)
    {
        var s = new PlayerSettings();
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            string v = args[i + 1];
            switch (args[i])
            {
                case "--server":
                    int colon = v.LastIndexOf(':');
                    s.serverHost = v.Substring(0, colon);
                    s.serverPort = int.Parse(v.Substring(colon + 1), CultureInfo.InvariantCulture);
                    break;
                case "--content": s.content = v; break;
                case "--data": s.data = v; break;
                case "--screen":
                    string[] wh = v.ToLowerInvariant().Split('x');
                    s.width = int.Parse(wh[0], CultureInfo.InvariantCulture);
                    s.height = int.Parse(wh[1], CultureInfo.InvariantCulture);
                    break;
                default: throw new ArgumentException("unknown setting " + args[i] + " (--server HOST:PORT, --content HOST:PORT/PATH, --data DIR, --screen WxH)");
            }
        }
        return s;
    }

    // Data folder and screen first: the bundle manager's paths are made from persistentDataPath when it is first used.
    public void apply()
    {
        EnginePlayer.PersistentDataPath = Path.GetFullPath(data);
        Directory.CreateDirectory(EnginePlayer.PersistentDataPath);
        EnginePlayer.ScreenWidth = width;
        EnginePlayer.ScreenHeight = height;
        ConnectUrl.URL = new ConnectUrl(serverHost, serverPort, ConnectUrl.URL.isEnglish);
        for (int i = 0; i < AssetBundleManager.hosts.Length; i++) AssetBundleManager.hosts[i] = content.TrimEnd('/');
    }
}

public static class PlayerProgram
{
    public static int Main(string[] args)
    {
        PlayerSettings settings;
        try { settings = PlayerSettings.parse(args); }
        catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException)
        {
            Console.Error.WriteLine(e.Message);
            return 2;
        }
        Scenes.register(settings);
        EnginePlayer.LoadFirstScene(Scenes.First);

        // Lines are read on another thread; the frames and the commands run on this one.
        var lines = new BlockingCollection<string>();
        new Thread(() =>
        {
            string line;
            while ((line = Console.In.ReadLine()) != null) lines.Add(line);
        }) { IsBackground = true }.Start();

        while (!EnginePlayer.QuitRequested)
        {
            if (lines.TryTake(out string command) && !PlayerCommands.run(command, Console.Out)) break;
            PlayerCommands.frame();
        }
        return 0;
    }
}
