/*
 * Lets code on other threads queue UnityAction callbacks that run on Unity's main thread in
 * Update. AddAction and Update share actionList under a lock on the list itself; Update copies it,
 * runs the copy outside the lock, then removes that many entries from the front.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class ThreadManager : MonoBehaviour
{
    private static ThreadManager instance;

    protected List<UnityAction> actionList = new List<UnityAction>();

    /// <summary>
    /// Lazily finds the first loaded ThreadManager, inactive objects included, and returns null
    /// when none exists.
    /// </summary>
    public static ThreadManager Instance
    {
        get
        {
            if (!instance)
            {
                ThreadManager[] managers = Resources.FindObjectsOfTypeAll<ThreadManager>();
                if (managers.Length > 0)
                {
                    instance = managers[0];
                }
            }
            return instance;
        }
    }

    public void Init()
    {
    }

    /// <summary>
    /// Appends under the lock, so it can be called from any thread.
    /// </summary>
    public void AddAction(UnityAction _action)
    {
        lock (actionList)
        {
            actionList.Add(_action);
        }
    }

    protected void Start()
    {
        Instance.Init();
    }

    protected void Update()
    {
        if (actionList.Count > 0)
        {
            // Each action is isolated, so one that throws is logged and the rest still run. The
            // actions run are removed only after the whole pass; ones added meanwhile run next frame.
            UnityAction[] actions;
            lock (actionList)
            {
                actions = actionList.ToArray();
            }
            foreach (var action in actions)
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Debug.LogError(string.Format("ThreadManager.Update() | {0}", e.Message));
                }
            }

            lock (actionList)
            {
                // Removing from the front is correct because AddAction only appends, so the copied
                // actions are still the first entries.
                actionList.RemoveRange(0, actions.Length);
            }
        }
    }
}
