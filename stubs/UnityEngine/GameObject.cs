// Stand-in for the Unity engine (UnityEngine): GameObject, a named, taggable holder of components
// that can be switched on and off. Its transform is always a RectTransform, so UI code can take
// one from any object.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        // The transform first, then the other components in the order they were added.
        internal readonly List<Component> m_EngineComponents = new List<Component>();
        internal bool m_EngineDontDestroyOnLoad;
        private readonly RectTransform m_Transform;
        internal bool m_EngineActiveSelf = true;
        private string m_Tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            m_Transform = new RectTransform();
            m_Transform.m_EngineGameObject = this;
            m_EngineComponents.Add(m_Transform);
            EngineLoop.Register(this);
        }

        public Transform transform
        {
            get { return m_Transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public string tag
        {
            get { return m_Tag; }
            set { m_Tag = value; }
        }

        public bool activeSelf
        {
            get { return m_EngineActiveSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                Transform parent = m_Transform.parent;
                return m_EngineActiveSelf && (parent == null || parent.gameObject.activeInHierarchy);
            }
        }

        // Switching an object on runs Awake (the first time) and OnEnable on its hierarchy's
        // scripts; switching it off runs OnDisable and stops their coroutines.
        public void SetActive(bool value)
        {
            if (m_EngineActiveSelf == value)
                return;
            m_EngineActiveSelf = value;
            EngineLoop.SyncHierarchy(this);
        }

        // Adds the components named by [RequireComponent] first, as Unity does. Awake and OnEnable
        // run at once if the object is active.
        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent required in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (required.m_Type0 != null && GetComponent(required.m_Type0) == null)
                    AddComponent(required.m_Type0);
            }
            if (typeof(Transform).IsAssignableFrom(componentType))
                return m_Transform;
            Component component = (Component)Activator.CreateInstance(componentType, true);
            component.m_EngineGameObject = this;
            m_EngineComponents.Add(component);
            EngineLoop.ComponentAdded(component);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_EngineComponents)
            {
                if (c is T t)
                    return t;
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_EngineComponents)
            {
                if (type.IsInstanceOfType(c))
                    return c;
            }
            return null;
        }

        // Depth first over this object and its descendants; the object itself is always searched,
        // its descendants only when active, as Unity does.
        public T GetComponentInChildren<T>()
        {
            T[] found = GetComponentsInChildren<T>();
            return found.Length > 0 ? found[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        // With includeInactive, inactive descendants are searched too.
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> result = new List<T>();
            CollectInChildren(this, result, includeInactive, true);
            return result.ToArray();
        }

        private static void CollectInChildren<T>(GameObject go, List<T> result, bool includeInactive, bool self = false)
        {
            if (!go.activeInHierarchy && !self && !includeInactive)
                return;
            foreach (Component c in go.m_EngineComponents)
            {
                if (c is T t)
                    result.Add(t);
            }
            foreach (Transform child in go.m_Transform.m_EngineChildren.ToArray())
                CollectInChildren(child.gameObject, result, includeInactive);
        }

        // This object first, then its parents; only active objects are searched.
        public T GetComponentInParent<T>()
        {
            for (Transform t = m_Transform; t != null; t = t.parent)
            {
                if (!t.gameObject.activeInHierarchy)
                    continue;
                T found = t.gameObject.GetComponent<T>();
                if (found != null)
                    return found;
            }
            return default(T);
        }

        // The first active object with this name.
        public static GameObject Find(string name)
        {
            foreach (GameObject go in EngineLoop.LiveGameObjects())
            {
                if (go.name == name && go.activeInHierarchy)
                    return go;
            }
            return null;
        }
    }
}
