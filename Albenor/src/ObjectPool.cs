/*
 * Reuses instances of one prefab. Instanciate takes a queued object if there is one, and otherwise
 * creates and counts a new one. Recycle deactivates an object, parents it under the pool and
 * queues it. Spawning sends the object an OnSpawned message and Recycle sends OnDespawned; neither
 * message requires a receiver.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ObjectPool : MonoBehaviour
{
    private GameObject prefab;
    private Queue<GameObject> pool;
    private int _createdCount;
    private bool mAwaked = false;

    public GameObject Prefab { get { return prefab; } set { prefab = value; } }
    public int Count { get { return pool.Count; } }
    /// <summary>
    /// True when every object this pool created is back in the queue, for example 5 created and 5
    /// queued.
    /// </summary>
    public bool Full { get { return _createdCount == pool.Count; } }

    public void Awake()
    {
        if (mAwaked)
        {
            return;
        }
        mAwaked = true;
        pool = new Queue<GameObject>();
    }

    public GameObject Instanciate(Vector3 position, Quaternion rotation)
    {
        if (pool == null)
        {
            // Builds the queue if Instanciate runs before Awake. The mAwaked flag keeps a later
            // Awake from replacing a filled queue.
            Awake();
        }

        GameObject newObj;
        if (pool.Count < 1)
        {
            // create 
            newObj = UnityEngine.Object.Instantiate(prefab, position, rotation) as GameObject;
            _createdCount++;
        }
        else
        {
            // reuse
            newObj = pool.Dequeue();
            newObj.transform.parent = null;
            newObj.transform.position = position;
            newObj.transform.rotation = rotation;
            newObj.SetActive(true);
        }

        newObj.SendMessage("OnSpawned", SendMessageOptions.DontRequireReceiver);

        return newObj;
    }

    public void Recycle(GameObject obj)
    {
        // An object already parented under the pool counts as recycled, so a second Recycle call
        // does not queue it twice.
        if (obj.transform.parent != this.transform)
        {
            obj.SendMessage("OnDespawned", SendMessageOptions.DontRequireReceiver);
            obj.SetActive(false);
            obj.transform.parent = gameObject.transform;
            pool.Enqueue(obj);
        }
    }

    public void DestroyAll()
    {
        foreach (GameObject _gameObj in pool)
        {
            Destroy(_gameObj);
        }
        // Only queued objects are destroyed, so objects still in use stay counted. For example, 8
        // created with 3 queued leaves a count of 5.
        _createdCount -= pool.Count;
        pool.Clear();
    }
}
