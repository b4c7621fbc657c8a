// Stand-in for NGUI's BetterList: a list of items.
using System.Collections.Generic;

public class BetterList<T>
{
    private readonly List<T> mItems = new List<T>();

    public void Add(T item)
    {
        mItems.Add(item);
    }

    public bool Contains(T item)
    {
        return mItems.Contains(item);
    }

    public bool Remove(T item)
    {
        return mItems.Remove(item);
    }
}
