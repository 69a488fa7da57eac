// Starts the game in the test process the way the host does: a fresh save folder, the engine's state
// reset, the host's scenes registered, the preloader loaded and the player loop run until the main
// scene has started.
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class TestGame
{
    public static string NewDataFolder()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    /// <summary>Starts the game with the save folder given (a new one when null) and returns the folder.</summary>
    public static string Start(string dataFolder = null, HostSettings settings = null)
    {
        dataFolder = dataFolder ?? NewDataFolder();
        EngineLoop.Reset();
        // A new process starts with no statics: the game's plain singletons go with the old scene.
        typeof(Singleton).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        Application.SetPersistentDataPath(dataFolder);
        SceneBuilder.Register(settings ?? new HostSettings());
        SceneManager.LoadSceneAsync(SceneBuilder.PreloaderScene);
        for (int i = 0; i < 100 && Singleton.Instance.gameManager == null; i++)
            EngineLoop.Frame(0.1f);
        Frames(3);
        Assert.NotNull(Singleton.Instance.gameManager);
        return dataFolder;
    }

    /// <summary>Runs n frames of dt seconds.</summary>
    public static void Frames(int n, float dt = 0.1f)
    {
        for (int i = 0; i < n; i++)
            EngineLoop.Frame(dt);
    }
}
