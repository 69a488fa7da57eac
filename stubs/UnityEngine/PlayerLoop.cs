// Stand-in for the Unity engine (UnityEngine): the player loop. EngineLoop (stand-in only) keeps
// the live objects and calls the scripts' messages as Unity does: Awake and OnEnable when a
// script's object becomes active, Start before its first Update, then per Frame: Start, Update,
// coroutines, LateUpdate and the deferred Destroys. Messages are found by name at any visibility
// (the most derived declaration, called virtually); an exception in one is logged with
// Debug.LogException and the loop goes on. Also Time and AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        // In creation order, which is also the order of Update.
        private static readonly List<GameObject> s_GameObjects = new List<GameObject>();
        private static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        private static readonly List<Object> s_DestroyQueue = new List<Object>();
        private static readonly Dictionary<(Type, string), MethodInfo> s_Messages = new Dictionary<(Type, string), MethodInfo>();
        // While a scene is being built no script wakes; all do once the scene is complete.
        private static bool s_BuildingScene;

        // Runs one frame of deltaSeconds real time (Time.deltaTime is it times Time.timeScale).
        public static void Frame(float deltaSeconds)
        {
            Time.EngineAdvance(deltaSeconds);
            Input.EngineNextFrame();
            SceneManager.EngineFrame();
            RunStarts();
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (mb.m_EngineRunning && mb.m_EngineStarted && !mb.m_EngineDestroyed)
                    Send(mb, "Update");
            }
            StepCoroutines();
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (mb.m_EngineRunning && mb.m_EngineStarted && !mb.m_EngineDestroyed)
                    Send(mb, "LateUpdate");
            }
            ProcessDestroyQueue();
        }

        public static void SendApplicationPause(bool paused)
        {
            Broadcast("OnApplicationPause", paused);
        }

        public static void SendApplicationFocus(bool focus)
        {
            Broadcast("OnApplicationFocus", focus);
        }

        public static void SendApplicationQuit()
        {
            Broadcast("OnApplicationQuit");
        }

        // Drops every object at once (no messages), the scenes, the pending work and the clock.
        public static void Reset()
        {
            foreach (GameObject go in s_GameObjects)
            {
                go.m_EngineDestroyed = true;
                foreach (Component c in go.m_EngineComponents)
                    c.m_EngineDestroyed = true;
            }
            s_GameObjects.Clear();
            s_Behaviours.Clear();
            s_Coroutines.Clear();
            s_DestroyQueue.Clear();
            s_BuildingScene = false;
            SceneManager.EngineReset();
            Time.EngineReset();
            Input.EngineReset();
            Application.EngineReset();
            Resources.EngineReset();
            AndroidJavaObject.EngineReset();
        }

        internal static void Register(GameObject go)
        {
            s_GameObjects.Add(go);
        }

        // The live objects, for read-only loops that call no script.
        internal static List<GameObject> LiveGameObjects()
        {
            return s_GameObjects;
        }

        internal static void ComponentAdded(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null)
                return;
            s_Behaviours.Add(mb);
            Sync(mb);
        }

        // A component made by Instantiate; SyncHierarchy on the clone's root wakes it.
        internal static void ComponentCloned(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
                s_Behaviours.Add(mb);
        }

        // Brings every script under go in line with its object's active state and its enabled flag.
        internal static void SyncHierarchy(GameObject go)
        {
            if (go.m_EngineDestroyed)
                return;
            foreach (Component c in go.m_EngineComponents.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null)
                    Sync(mb);
            }
            foreach (Transform child in go.transform.m_EngineChildren.ToArray())
                SyncHierarchy(child.gameObject);
        }

        private static void Sync(MonoBehaviour mb)
        {
            if (mb.m_EngineDestroyed || s_BuildingScene)
                return;
            if (!mb.m_EngineAwoken && mb.gameObject.activeInHierarchy)
            {
                mb.m_EngineAwoken = true;
                Send(mb, "Awake");
            }
            bool active = !mb.m_EngineDestroyed && mb.gameObject.activeInHierarchy;
            bool run = active && mb.enabled;
            if (run && !mb.m_EngineRunning)
            {
                mb.m_EngineRunning = true;
                Send(mb, "OnEnable");
            }
            else if (!run && mb.m_EngineRunning)
            {
                mb.m_EngineRunning = false;
                Send(mb, "OnDisable");
            }
            // Switching the object off stops its coroutines; disabling the script does not.
            if (!active)
                StopCoroutines(mb, c => true);
        }

        private static void RunStarts()
        {
            for (int round = 0; round < 100; round++)
            {
                bool any = false;
                foreach (MonoBehaviour mb in s_Behaviours.ToArray())
                {
                    if (mb.m_EngineRunning && !mb.m_EngineStarted && !mb.m_EngineDestroyed)
                    {
                        mb.m_EngineStarted = true;
                        any = true;
                        Send(mb, "Start");
                    }
                }
                if (!any)
                    return;
            }
        }

        private static void Broadcast(string message, params object[] args)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (mb.m_EngineRunning && !mb.m_EngineDestroyed)
                    Send(mb, message, args);
            }
        }

        private static void Send(MonoBehaviour mb, string message, params object[] args)
        {
            MethodInfo method = FindMessage(mb.GetType(), message, args.Length);
            if (method == null)
                return;
            try
            {
                method.Invoke(mb, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
        }

        // Messages take no argument, except OnApplicationPause/Focus, which take a bool.
        private static MethodInfo FindMessage(Type type, string message, int argCount)
        {
            MethodInfo found;
            if (s_Messages.TryGetValue((type, message), out found))
                return found;
            Type[] parameters = argCount == 0 ? Type.EmptyTypes : new[] { typeof(bool) };
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, parameters, null);
                if (found != null)
                    break;
            }
            s_Messages[(type, message)] = found;
            return found;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine();
            c.m_Owner = owner;
            c.m_Routine = routine;
            s_Coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> which)
        {
            foreach (Coroutine c in s_Coroutines)
            {
                if (ReferenceEquals(c.m_Owner, owner) && which(c))
                    c.m_Done = true;
            }
        }

        // Runs the routine to its next yield and notes what it waits for: null (or anything
        // else) the next frame, WaitForSeconds a Time.time, an AsyncOperation isDone, a Coroutine
        // its end; a yielded IEnumerator runs as a nested coroutine.
        private static void Advance(Coroutine c)
        {
            try
            {
                if (!c.m_Routine.MoveNext())
                {
                    c.m_Done = true;
                    // A routine waiting for this one goes on in the same frame.
                    foreach (Coroutine waiting in s_Coroutines.ToArray())
                    {
                        if (waiting.m_Wait == c && !waiting.m_Done)
                            Advance(waiting);
                    }
                    return;
                }
            }
            catch (Exception e)
            {
                c.m_Done = true;
                Debug.LogException(e);
                return;
            }
            object wait = c.m_Routine.Current;
            c.m_WaitFrame = Time.EngineFrameCount;
            WaitForSeconds seconds = wait as WaitForSeconds;
            if (seconds != null)
                c.m_WaitUntil = Time.time + seconds.m_Seconds;
            IEnumerator nested = wait as IEnumerator;
            if (nested != null)
                wait = StartCoroutine(c.m_Owner, nested);
            c.m_Wait = wait;
        }

        private static bool Ready(Coroutine c)
        {
            if (c.m_Wait is WaitForSeconds)
                return Time.time >= c.m_WaitUntil;
            AsyncOperation op = c.m_Wait as AsyncOperation;
            if (op != null)
                return op.isDone;
            Coroutine other = c.m_Wait as Coroutine;
            if (other != null)
                return other.m_Done;
            return true;
        }

        private static void StepCoroutines()
        {
            foreach (Coroutine c in s_Coroutines.ToArray())
            {
                if (c.m_Done || c.m_WaitFrame >= Time.EngineFrameCount || !Ready(c))
                    continue;
                Advance(c);
            }
            s_Coroutines.RemoveAll(c => c.m_Done);
        }

        internal static void QueueDestroy(Object obj)
        {
            s_DestroyQueue.Add(obj);
        }

        private static void ProcessDestroyQueue()
        {
            while (s_DestroyQueue.Count > 0)
            {
                Object[] batch = s_DestroyQueue.ToArray();
                s_DestroyQueue.Clear();
                foreach (Object obj in batch)
                {
                    GameObject go = obj as GameObject;
                    Component c = obj as Component;
                    if (go != null)
                        DestroyGameObject(go);
                    else if (c != null && !(c is Transform))
                        DestroyComponent(c);
                    else if (c == null)
                        obj.m_EngineDestroyed = true;
                }
            }
            RemoveDestroyed();
        }

        // For SceneManager: runs build, then Awake/OnEnable on the new scene, as Unity wakes a
        // loaded scene's objects only after all of them exist (serialized fields filled).
        internal static void BuildScene(Action build)
        {
            s_BuildingScene = true;
            try
            {
                build();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                s_BuildingScene = false;
            }
            foreach (GameObject go in s_GameObjects.ToArray())
            {
                if (go.transform.parent == null)
                    SyncHierarchy(go);
            }
        }

        // Every root object that is not marked DontDestroyOnLoad, for SceneManager.
        internal static void DestroySceneObjects()
        {
            foreach (GameObject go in s_GameObjects.ToArray())
            {
                if (!go.m_EngineDestroyed && go.transform.parent == null && !go.m_EngineDontDestroyOnLoad)
                    DestroyGameObject(go);
            }
            RemoveDestroyed();
        }

        // OnDisable, then OnDestroy, on the whole hierarchy; then it leaves its parent.
        private static void DestroyGameObject(GameObject root)
        {
            if (root.m_EngineDestroyed)
                return;
            List<GameObject> all = new List<GameObject>();
            Collect(root, all);
            foreach (GameObject go in all)
            {
                foreach (Component c in go.m_EngineComponents.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null && mb.m_EngineRunning)
                    {
                        mb.m_EngineRunning = false;
                        Send(mb, "OnDisable");
                    }
                }
            }
            foreach (GameObject go in all)
            {
                foreach (Component c in go.m_EngineComponents.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null && mb.m_EngineAwoken)
                        Send(mb, "OnDestroy");
                }
            }
            foreach (GameObject go in all)
            {
                go.m_EngineDestroyed = true;
                foreach (Component c in go.m_EngineComponents)
                {
                    c.m_EngineDestroyed = true;
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null)
                        StopCoroutines(mb, x => true);
                }
            }
            Transform parent = root.transform.parent;
            if (parent != null)
            {
                parent.m_EngineChildren.RemoveAll(t => ReferenceEquals(t, root.transform));
                root.transform.m_EngineParent = null;
            }
        }

        private static void Collect(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            foreach (Transform child in go.transform.m_EngineChildren)
                Collect(child.gameObject, all);
        }

        private static void DestroyComponent(Component c)
        {
            if (c.m_EngineDestroyed)
                return;
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                if (mb.m_EngineRunning)
                {
                    mb.m_EngineRunning = false;
                    Send(mb, "OnDisable");
                }
                if (mb.m_EngineAwoken)
                    Send(mb, "OnDestroy");
                StopCoroutines(mb, x => true);
            }
            c.m_EngineDestroyed = true;
            c.gameObject.m_EngineComponents.RemoveAll(x => ReferenceEquals(x, c));
        }

        private static void RemoveDestroyed()
        {
            s_GameObjects.RemoveAll(go => go.m_EngineDestroyed);
            s_Behaviours.RemoveAll(mb => mb.m_EngineDestroyed);
            s_Coroutines.RemoveAll(c => c.m_Done);
        }
    }

    public static class Time
    {
        private static float s_DeltaTime;
        private static float s_Time;
        private static float s_TimeScale = 1f;
        internal static int EngineFrameCount;

        // Of the frame being run: EngineLoop.Frame's argument times timeScale.
        public static float deltaTime
        {
            get { return s_DeltaTime; }
        }

        // Scaled game time at the start of this frame.
        public static float time
        {
            get { return s_Time; }
        }

        public static float timeScale
        {
            get { return s_TimeScale; }
            set { s_TimeScale = value; }
        }

        internal static void EngineAdvance(float deltaSeconds)
        {
            s_DeltaTime = deltaSeconds * s_TimeScale;
            s_Time += s_DeltaTime;
            EngineFrameCount++;
        }

        internal static void EngineReset()
        {
            s_DeltaTime = 0f;
            s_Time = 0f;
            s_TimeScale = 1f;
            EngineFrameCount = 0;
        }
    }

    // A scene load (SceneManager) or a web request (UnityWebRequest.Send) that a coroutine can wait
    // for by yielding it.
    public class AsyncOperation : YieldInstruction
    {
        internal bool m_IsDone;
        internal float m_Progress;
        private bool m_AllowSceneActivation = true;

        internal AsyncOperation()
        {
        }

        public virtual bool isDone
        {
            get { return m_IsDone; }
        }

        public virtual float progress
        {
            get { return m_Progress; }
        }

        public bool allowSceneActivation
        {
            get { return m_AllowSceneActivation; }
            set { m_AllowSceneActivation = value; }
        }
    }
}
