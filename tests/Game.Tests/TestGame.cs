// Starts the game in the test process the way the host does: a fresh save folder, the engine's state
// reset, the host's scenes registered, the preloader loaded and the player loop run until the main
// scene has started.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class TestGame
{
    // The game's and its plug-ins' static fields as a new process has them (the engine's own state
    // is reset by EngineLoop.Reset).
    private static readonly List<KeyValuePair<FieldInfo, object>> FirstStatics = new List<KeyValuePair<FieldInfo, object>>();

    static TestGame()
    {
        foreach (Type type in typeof(Singleton).Assembly.GetTypes())
        {
            string ns = type.Namespace ?? "";
            if (type.IsGenericTypeDefinition || ns == "UnityEngine" || ns == "UnityEngine.UI" || ns == "UnityEngine.Events"
                || ns == "UnityEngine.EventSystems" || ns == "UnityEngine.SceneManagement" || ns == "UnityEngine.Networking")
                continue;
            RuntimeHelpers.RunClassConstructor(type.TypeHandle);
            foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (!field.IsLiteral && !field.IsInitOnly)
                    FirstStatics.Add(new KeyValuePair<FieldInfo, object>(field, field.GetValue(null)));
        }
    }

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
        // Each start is a new process: the game's statics go back to their first values.
        foreach (KeyValuePair<FieldInfo, object> field in FirstStatics)
            field.Key.SetValue(null, field.Value);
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
