/*
 * Keeps two static maps: each prefab to the ObjectPool made for it, and each handed-out instance
 * to the pool that made it. CreatePooled makes a pool on a new GameObject the first time a prefab
 * is asked for, then records the instance. DestroyPooled uses that record to send the instance
 * back to its pool. DestroyPoolsByPrefab drops the pool, clears every instance entry that points
 * to it, and destroys the pool.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One ObjectPool per prefab, each on a GameObject of its own; instances go back to the pool they
/// came from.
/// </summary>
public static class ObjectPoolManager
{
    private static Dictionary<GameObject, ObjectPool> _pools = new Dictionary<GameObject, ObjectPool>();
    private static Dictionary<GameObject, ObjectPool> _instancePools = new Dictionary<GameObject, ObjectPool>();

    public static GameObject CreatePooled(GameObject prefab, Vector3 pos, Quaternion rot)
    {
        ObjectPool pool;
        // A pool whose GameObject Unity has destroyed compares equal to null, so a new pool
        // replaces it here.
        if (!_pools.TryGetValue(prefab, out pool) || pool == null)
        {
            pool = new GameObject(prefab.name + "Pool").AddComponent<ObjectPool>();
            pool.Prefab = prefab;
            _pools[prefab] = pool;
        }
        GameObject instance = pool.Instanciate(pos, rot);
        // An instance handed out again by the same pool just overwrites its own entry.
        _instancePools[instance] = pool;
        return instance;
    }

    /// <summary>
    /// An object that no pool made is destroyed.
    /// </summary>
    public static void DestroyPooled(GameObject instance)
    {
        ObjectPool pool;
        // The entry stays in _instancePools after recycling, so the same instance can be recycled
        // again later.
        if (_instancePools.TryGetValue(instance, out pool) && pool != null)
        {
            pool.Recycle(instance);
        }
        else
        {
            Object.Destroy(instance);
        }
    }

    public static void DestroyPoolsByPrefab(GameObject prefab)
    {
        ObjectPool pool;
        if (!_pools.TryGetValue(prefab, out pool))
        {
            return;
        }
        _pools.Remove(prefab);
        // The keys are collected first because removing from a dictionary while enumerating it
        // throws.
        List<GameObject> instances = new List<GameObject>();
        foreach (KeyValuePair<GameObject, ObjectPool> pair in _instancePools)
        {
            // ReferenceEquals compares the C# objects, so entries still match a pool that Unity
            // has already destroyed.
            if (ReferenceEquals(pair.Value, pool))
            {
                instances.Add(pair.Key);
            }
        }
        foreach (GameObject instance in instances)
        {
            _instancePools.Remove(instance);
        }
        // A destroyed pool has its entries cleared but has nothing left to destroy.
        if (pool == null)
        {
            return;
        }
        pool.DestroyAll();
        Object.Destroy(pool.gameObject);
    }
}
