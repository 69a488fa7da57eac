using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pools of UI objects, one per prefab, found by the prefab's name (GameManager.InstantiateUIObject
/// asks for a pooled prefab by its name). An object taken out comes back through
/// PoolObject.ReturnToPool instead of being destroyed.
/// </summary>
public static class PoolManager
{
    /// <summary>
    /// One pool as set up in the inspector of PoolSetup: the prefab (it carries a PoolObject) and
    /// how many objects to make beforehand.
    /// </summary>
    [Serializable]
    public class PoolPart
    {
        public PoolObject prefab;
        public int count;
    }

    /// <summary>
    /// The objects of one prefab that are free, kept inactive under the pool's own object.
    /// </summary>
    public class Pool
    {
        public PoolObject prefab;
        public Transform holder;
        public Stack<PoolObject> freeObjects = new Stack<PoolObject>();
        // false - пул заменен новым (PoolManager.Initialize), возвращаемые объекты уничтожаются
        public bool isActual = true;

        public PoolObject NewObject()
        {
            GameObject go = UnityEngine.Object.Instantiate(prefab.gameObject);
            go.name = prefab.gameObject.name;
            PoolObject poolObject = go.GetComponent<PoolObject>();
            poolObject.pool = this;
            return poolObject;
        }

        public void Keep(PoolObject _poolObject)
        {
            _poolObject.gameObject.SetActive(false);
            _poolObject.transform.SetParent(holder, false);
            freeObjects.Push(_poolObject);
        }
    }

    private static Dictionary<string, Pool> pools = new Dictionary<string, Pool>();

    /// <summary>
    /// Makes the pools anew: the objects kept by the old pools are destroyed and those still in use
    /// are destroyed when they come back, so texts set up for an earlier language are not reused.
    /// </summary>
    public static void Initialize(PoolPart[] _poolParts, Transform _parent)
    {
        foreach (Pool oldPool in pools.Values)
        {
            oldPool.isActual = false;
            UnityEngine.Object.Destroy(oldPool.holder.gameObject);
        }
        pools = new Dictionary<string, Pool>();

        foreach (PoolPart poolPart in _poolParts)
        {
            Pool pool = new Pool();
            pool.prefab = poolPart.prefab;
            pool.holder = new GameObject(poolPart.prefab.gameObject.name).transform;
            pool.holder.SetParent(_parent, false);
            pools[poolPart.prefab.gameObject.name] = pool;

            for (int i = 0; i < poolPart.count; i++)
            {
                pool.Keep(pool.NewObject());
            }
        }
    }

    /// <summary>
    /// An active object of the named prefab at _position, taken off any parent as a new one would
    /// be; it is made when the pool has no free one. Null, with an error, for a prefab that has no
    /// pool.
    /// </summary>
    public static GameObject GetObject(string _prefabName, Vector3 _position)
    {
        Pool pool;
        if (!pools.TryGetValue(_prefabName, out pool))
        {
            Debug.LogError(string.Format("PoolManager.GetObject() нет пула для префаба {0}", _prefabName));
            return null;
        }

        PoolObject poolObject = pool.freeObjects.Count > 0 ? pool.freeObjects.Pop() : pool.NewObject();
        poolObject.transform.SetParent(null, false);
        poolObject.transform.position = _position;
        poolObject.gameObject.SetActive(true);
        return poolObject.gameObject;
    }
}
