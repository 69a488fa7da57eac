// The start: what the Unity player does for this game. Settings: --data DIR (or GAME_DATA_PATH)
// the save folder; --seconds N how long to run (default 10); --server URL the game and time
// server (default: the stand-in server started here on 127.0.0.1; --no-server leaves the
// addresses on 127.0.0.1 with nothing listening); --settings FILE (or GAME_SETTINGS_FILE) the
// remote settings, lines "Name=value" for StockManager's properties. It builds the scenes, runs the player loop in
// real time until the time is up or the game quits, sends OnApplicationQuit (the game saves)
// and prints the texts on screen.
using System;
using System.Diagnostics;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Program
{
    public static int Main(string[] args)
    {
        HostSettings settings = new HostSettings();
        settings.SettingsFile = Environment.GetEnvironmentVariable("GAME_SETTINGS_FILE");
        string data = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
        double seconds = 10;
        bool startServer = true;
        for (int i = 0; i < args.Length; i++)
        {
            switch (args[i])
            {
                case "--data": data = args[++i]; break;
                case "--seconds": seconds = double.Parse(args[++i], System.Globalization.CultureInfo.InvariantCulture); break;
                case "--server": settings.ServerUrl = args[++i].TrimEnd('/') + "/"; startServer = false; break;
                case "--no-server": startServer = false; break;
                case "--settings": settings.SettingsFile = args[++i]; break;
                default:
                    Console.Error.WriteLine("usage: Host [--data DIR] [--seconds N] [--server URL | --no-server] [--settings FILE]");
                    return 2;
            }
        }

        GameServerStandIn server = startServer ? new GameServerStandIn() : null;
        if (server != null)
            settings.ServerUrl = server.BaseUrl;
        if (!string.IsNullOrEmpty(data))
            Application.SetPersistentDataPath(data);
        Console.WriteLine("Save folder: " + Application.persistentDataPath + ", server: " + settings.ServerUrl);

        SceneBuilder.Register(settings);
        SceneManager.LoadSceneAsync(SceneBuilder.PreloaderScene);
        Stopwatch clock = Stopwatch.StartNew();
        double last = 0;
        while (clock.Elapsed.TotalSeconds < seconds && !Application.IsQuitting)
        {
            Thread.Sleep(33);
            double now = clock.Elapsed.TotalSeconds;
            EngineLoop.Frame((float)(now - last));
            last = now;
        }
        if (!Application.IsQuitting)
            EngineLoop.SendApplicationQuit();

        Console.WriteLine("---- screen ----");
        Console.WriteLine(ScreenDump.Dump());
        if (server != null)
            server.Dispose();
        return 0;
    }
}
