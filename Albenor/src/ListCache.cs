using System.Collections.Generic;
using UnityEngine;

public class ListCache<T>
{
    Dictionary<string, T> cacheList;

    public int Count
    {
        get
        {
            return this.cacheList.Count;
        }
    }

    public ListCache()
    {
        this.cacheList = new Dictionary<string, T>();
    }

    public void Cache(T obj)
    {
        // A value already stored is skipped. Otherwise the key is the first number from Count up
        // that is not in use, e.g. the third entry gets "2".
        if (cacheList.ContainsValue(obj))
            return;
        int key = Count;
        while (cacheList.ContainsKey(key.ToString()))
            key++;
        cacheList.Add(key.ToString(), obj);
    }

    public void Cache(int id, T obj)
    {
        // A duplicate id is ignored and the first object is kept.
        if (cacheList.ContainsKey(id.ToString()))
            return;

        cacheList.Add(id.ToString(), obj);
    }

    public T PopCache(int index)
    {
        // A missing index returns default(T) and removes nothing.
        T cache = PeekCache(index);
        cacheList.Remove(index.ToString());
        return cache;
    }

    public T PeekCache(int index)
    {
        if (!cacheList.ContainsKey(index.ToString()))
            return default(T);
        return cacheList[index.ToString()];
    }

    public IEnumerable<T> GetAllCache()
    {
        return cacheList.Values;
    }

    public void Clear()
    {
        cacheList.Clear();
        // The dictionary is set to null, so any later call on this instance throws.
        cacheList = null;
    }
}
