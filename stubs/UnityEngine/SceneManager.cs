// Stand-in for the Unity engine (UnityEngine.SceneManagement): scene loading. There are no scene
// files; the host registers each scene under its name with a method that creates its objects
// (SceneManager.RegisterScene, stand-in only). Loading destroys every root object not marked
// DontDestroyOnLoad and then runs that method; the new objects' scripts get Awake and OnEnable
// only after it has returned, as a loaded scene's objects all exist before any of them wakes.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        private static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
        private static readonly List<KeyValuePair<AsyncOperation, string>> s_Loads = new List<KeyValuePair<AsyncOperation, string>>();

        public static void RegisterScene(string name, Action build)
        {
            s_Scenes[name] = build;
        }

        // As in Unity, progress reaches 0.9 on the next frame; the switch happens at the start of
        // a later frame once allowSceneActivation is true, and then the operation isDone.
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            if (sceneName == null || !s_Scenes.ContainsKey(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
                return null;
            }
            AsyncOperation op = new AsyncOperation();
            s_Loads.Add(new KeyValuePair<AsyncOperation, string>(op, sceneName));
            return op;
        }

        internal static void EngineFrame()
        {
            foreach (KeyValuePair<AsyncOperation, string> load in s_Loads.ToArray())
            {
                AsyncOperation op = load.Key;
                if (op.m_Progress < 0.9f)
                {
                    op.m_Progress = 0.9f;
                    continue;
                }
                if (!op.allowSceneActivation)
                    continue;
                s_Loads.Remove(load);
                EngineLoop.DestroySceneObjects();
                EngineLoop.BuildScene(s_Scenes[load.Value]);
                op.m_Progress = 1f;
                op.m_IsDone = true;
            }
        }

        internal static void EngineReset()
        {
            s_Scenes.Clear();
            s_Loads.Clear();
        }
    }
}
