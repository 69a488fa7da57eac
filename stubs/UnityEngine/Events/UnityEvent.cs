// Stand-in for Unity's UI system (UnityEngine.Events): events that call their listeners in the
// order they were added, the inspector's (persistent) ones first. A persistent listener is kept as
// the scene file keeps it: the target object, the method's name and an optional int argument, so
// Instantiate points a target inside the copied hierarchy at the copy. UnityEditor.Events'
// UnityEventTools is how the editor (here the host building the scene) adds one.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
        public bool hasIntArgument;
        public int intArgument;
    }

    public abstract class UnityEventBase
    {
        protected readonly List<Delegate> listeners = new List<Delegate>();
        private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        // RemoveAllListeners leaves the inspector's listeners, as in Unity.
        public void RemoveAllListeners()
        {
            listeners.Clear();
        }

        internal void AddPersistentCall(Delegate call, bool hasIntArgument, int intArgument)
        {
            m_PersistentCalls.Add(new PersistentCall { target = (Object)call.Target, methodName = call.Method.Name, hasIntArgument = hasIntArgument, intArgument = intArgument });
        }

        // The inspector's listeners, on targets that still exist.
        protected void InvokePersistentCalls()
        {
            foreach (PersistentCall call in m_PersistentCalls.ToArray())
            {
                if (call.target == null)
                    continue;
                if (call.hasIntArgument)
                    ((UnityAction<int>)Delegate.CreateDelegate(typeof(UnityAction<int>), call.target, call.methodName))(call.intArgument);
                else
                    ((UnityAction)Delegate.CreateDelegate(typeof(UnityAction), call.target, call.methodName))();
            }
        }

        // A listener added or removed while the event runs takes effect from the next call.
        protected Delegate[] CurrentListeners()
        {
            return listeners.ToArray();
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void Invoke()
        {
            InvokePersistentCalls();
            foreach (Delegate call in CurrentListeners())
                ((UnityAction)call)();
        }
    }

    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            listeners.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            InvokePersistentCalls();
            foreach (Delegate call in CurrentListeners())
                ((UnityAction<T0>)call)(arg0);
        }
    }

    public abstract class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call)
        {
            listeners.Add(call);
        }

        public void Invoke(T0 arg0, T1 arg1)
        {
            InvokePersistentCalls();
            foreach (Delegate call in CurrentListeners())
                ((UnityAction<T0, T1>)call)(arg0, arg1);
        }
    }
}

namespace UnityEditor.Events
{
    using UnityEngine.Events;

    public static class UnityEventTools
    {
        public static void AddPersistentListener(UnityEventBase unityEvent, UnityAction call)
        {
            unityEvent.AddPersistentCall(call, false, 0);
        }

        public static void AddIntPersistentListener(UnityEventBase unityEvent, UnityAction<int> call, int argument)
        {
            unityEvent.AddPersistentCall(call, true, argument);
        }
    }
}
