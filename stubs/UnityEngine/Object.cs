// Stand-in for the Unity engine (UnityEngine): the base of every engine object. A destroyed object
// compares equal to null and converts to false, as in Unity; Destroy takes effect at the end of
// the frame (EngineLoop.Frame).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        private static int s_NextInstanceId;

        private int m_InstanceId = ++s_NextInstanceId;
        private string m_Name = "";

        // Set once the object has really been destroyed (end of frame, scene change or Reset).
        internal bool m_EngineDestroyed;
        // Set by Destroy; the object lives on until the end of the frame.
        internal bool m_EngineDestroyPending;

        public string name
        {
            get { return GetEngineName(); }
            set { SetEngineName(value); }
        }

        internal virtual string GetEngineName()
        {
            return m_Name;
        }

        internal virtual void SetEngineName(string value)
        {
            m_Name = value;
        }

        public int GetInstanceID()
        {
            return m_InstanceId;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public override bool Equals(object other)
        {
            Object o = other as Object;
            if (ReferenceEquals(o, null) && other != null)
                return false;
            return this == o;
        }

        public override int GetHashCode()
        {
            return m_InstanceId;
        }

        private static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.m_EngineDestroyed;
        }

        public static implicit operator bool(Object exists)
        {
            return !IsNull(exists);
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = IsNull(x), yNull = IsNull(y);
            if (xNull || yNull)
                return xNull && yNull;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        // A GameObject is cloned with its whole hierarchy; a component clones its GameObject and
        // returns the clone's matching component. Anything else is copied field by field.
        public static T Instantiate<T>(T original) where T : Object
        {
            if (IsNull(original))
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject go = original as GameObject;
            if (go != null)
                return (T)(Object)Cloner.CloneGameObject(go);
            Component component = original as Component;
            if (component != null)
            {
                Dictionary<Object, Object> map;
                Cloner.CloneGameObject(component.gameObject, out map);
                return (T)map[component];
            }
            T copy = (T)original.MemberwiseClone();
            copy.m_InstanceId = ++s_NextInstanceId;
            copy.name = original.name + "(Clone)";
            return copy;
        }

        public static void Destroy(Object obj)
        {
            if (IsNull(obj) || obj.m_EngineDestroyPending)
                return;
            obj.m_EngineDestroyPending = true;
            EngineLoop.QueueDestroy(obj);
        }

        // Keeps a root object alive when SceneManager loads another scene.
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (go == null && target is Component)
                go = ((Component)target).gameObject;
            if (go == null)
                return;
            Transform root = go.transform;
            while (root.parent != null)
                root = root.parent;
            root.gameObject.m_EngineDontDestroyOnLoad = true;
        }

        // Active GameObjects of the loaded scene(s) and their components (Behaviours only when
        // enabled); prefabs held under an inactive root are not found.
        public static T FindObjectOfType<T>() where T : Object
        {
            T[] found = FindObjectsOfType<T>();
            return found.Length > 0 ? found[0] : null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> result = new List<T>();
            foreach (GameObject go in EngineLoop.LiveGameObjects())
            {
                if (!go.activeInHierarchy)
                    continue;
                if (go is T)
                {
                    result.Add((T)(Object)go);
                    continue;
                }
                foreach (Component c in go.m_EngineComponents)
                {
                    T t = c as T;
                    if (t == null || c.m_EngineDestroyed)
                        continue;
                    Behaviour b = c as Behaviour;
                    if (b != null && !b.enabled)
                        continue;
                    result.Add(t);
                }
            }
            return result.ToArray();
        }
    }
}
