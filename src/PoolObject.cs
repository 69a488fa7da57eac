using System;
using UnityEngine;

/// <summary>
/// Marks a prefab whose objects are pooled by PoolManager. GameManager.DestroyGOUI returns such an
/// object to its pool instead of destroying it.
/// </summary>
public class PoolObject : MonoBehaviour
{
    // Пул, из которого взят объект; задается при создании объекта пулом
    [NonSerialized]
    public PoolManager.Pool pool = null;

    public void ReturnToPool()
    {
        if (pool != null && pool.isActual)
        {
            pool.Keep(this);
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
