// Stand-in for the Unity engine (UnityEngine): Component, Behaviour and MonoBehaviour. The engine's
// messages (Awake, Start, Update, ...) are found by name and called by EngineLoop; MonoBehaviour
// declares none of them, so scripts declare them as they like.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_EngineGameObject;

        public GameObject gameObject
        {
            get { return m_EngineGameObject; }
        }

        public Transform transform
        {
            get { return m_EngineGameObject.transform; }
        }

        public string tag
        {
            get { return m_EngineGameObject.tag; }
            set { m_EngineGameObject.tag = value; }
        }

        internal override string GetEngineName()
        {
            return m_EngineGameObject != null ? m_EngineGameObject.name : base.GetEngineName();
        }

        internal override void SetEngineName(string value)
        {
            if (m_EngineGameObject != null)
                m_EngineGameObject.name = value;
            else
                base.SetEngineName(value);
        }

        public T GetComponent<T>()
        {
            return m_EngineGameObject.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return m_EngineGameObject.GetComponent(type);
        }

        public T GetComponentInChildren<T>()
        {
            return m_EngineGameObject.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return m_EngineGameObject.GetComponentsInChildren<T>();
        }

        public T GetComponentInParent<T>()
        {
            return m_EngineGameObject.GetComponentInParent<T>();
        }
    }

    public class Behaviour : Component
    {
        internal bool m_EngineEnabled = true;

        public bool enabled
        {
            get { return m_EngineEnabled; }
            set
            {
                if (m_EngineEnabled == value)
                    return;
                m_EngineEnabled = value;
                if (m_EngineGameObject != null)
                    EngineLoop.SyncHierarchy(m_EngineGameObject);
            }
        }

        public bool isActiveAndEnabled
        {
            get { return m_EngineEnabled && m_EngineGameObject.activeInHierarchy; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_EngineAwoken;
        // Between OnEnable and OnDisable.
        internal bool m_EngineRunning;
        internal bool m_EngineStarted;

        // Runs the routine at once up to its first yield; EngineLoop.Frame resumes it. On an
        // inactive object it does not start, as in Unity.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!m_EngineGameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return EngineLoop.StartCoroutine(this, routine);
        }

        // Stops the coroutine started with this very enumerator (a fresh one stops nothing).
        public void StopCoroutine(IEnumerator routine)
        {
            EngineLoop.StopCoroutines(this, c => c.m_Routine == routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            EngineLoop.StopCoroutines(this, c => c == routine);
        }

        public void StopAllCoroutines()
        {
            EngineLoop.StopCoroutines(this, c => true);
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal bool m_Done;
        // What the routine waits for, and the frame it yielded on (it resumes on a later frame).
        internal object m_Wait;
        internal int m_WaitFrame;
        internal float m_WaitUntil;

        internal Coroutine()
        {
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        // Counted in scaled game time (Time.time).
        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    // AddComponent adds the named component first when the object lacks it.
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type m_Type0;

        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }
    }
}
