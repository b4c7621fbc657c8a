using System.Collections.Generic;

/// <summary>
/// A linked list whose adds and removes wait until ApplyCache, so it can change while it is being
/// walked. Adding an item that is already in the list does nothing.
/// </summary>
public class CachedLinkedList<T>
{
    private LinkedList<T> _list = new LinkedList<T>();
    private List<T> _addCache = new List<T>();
    private List<T> _removeCache = new List<T>();

    public void Add(T item)
    {
        _removeCache.Remove(item);
        if (!_addCache.Contains(item))
        {
            _addCache.Add(item);
        }
    }

    public void Remove(T item)
    {
        _addCache.Remove(item);
        if (!_removeCache.Contains(item))
        {
            _removeCache.Add(item);
        }
    }

    public IEnumerator<T> GetCurEnumerator()
    {
        return _list.GetEnumerator();
    }

    public void ApplyCache()
    {
        foreach (T item in _removeCache)
        {
            _list.Remove(item);
        }
        _removeCache.Clear();
        foreach (T item in _addCache)
        {
            if (!_list.Contains(item))
            {
                _list.AddLast(item);
            }
        }
        _addCache.Clear();
    }
}
