// Starts the game in the test process the way the host does: a fresh save folder, the engine's state
// reset, the host's scenes registered, the preloader loaded and the player loop run until the main
// scene has started.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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

    /// <summary>The errors and exceptions the game has logged since the last start (the start's own included).</summary>
    public static readonly List<string> Errors = new List<string>();

    static TestGame()
    {
        Application.logMessageReceived += (text, stack, type) =>
        {
            if (type == LogType.Error || type == LogType.Exception)
                Errors.Add(text + "\n" + stack);
        };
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
        Errors.Clear();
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

    /// <summary>The main menu's shop button, the shop's machine tile bought for roubles, then OK on the placement dialog.</summary>
    public static void BuyMachine(string itemId)
    {
        Singleton.Instance.uiManager.shopButton.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        Frames(2);
        UnityEngine.Object.FindObjectsOfType<WindowTileIniterBuyItem>().First(t => t.itemDescription.ItemId == itemId).buyRUBButton.onClick.Invoke();
        Frames(2);
        OkCancelGlobalDialogController.Instance().okButton.onClick.Invoke();
        Frames(2);
    }

    /// <summary>Drags the machine in move mode with one finger, as the player does.</summary>
    public static void Drag(Vector2 delta, int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            Input.SetTouches(new Touch { phase = TouchPhase.Moved, deltaPosition = delta, position = new Vector2(540f, 960f) });
            Frames(1);
        }
    }

    /// <summary>Time passes for a state: its own last tick is moved back, as elapsed wall time would.</summary>
    public static void Elapse(SceneObjectState state, double seconds)
    {
        FieldInfo field = typeof(SceneObjectState).GetField("lastTickTime", BindingFlags.Instance | BindingFlags.NonPublic);
        field.SetValue(state, ((DateTime)field.GetValue(state)).AddSeconds(-seconds));
    }

    /// <summary>Runs n frames of dt seconds.</summary>
    public static void Frames(int n, float dt = 0.1f)
    {
        for (int i = 0; i < n; i++)
            EngineLoop.Frame(dt);
    }
}
