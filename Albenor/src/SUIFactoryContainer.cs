using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A container whose items are the ASUIItemBase views among its children, in their order, laid out
/// by the UIGrid on its object.
/// </summary>
public class SUIFactoryContainer : MonoBehaviour
{
    public int Count
    {
        get { return Items().Count; }
    }

    /// <summary>
    /// The item at the index, or null past the end.
    /// </summary>
    public ASUIItemBase GetItem(int index)
    {
        List<ASUIItemBase> items = Items();
        if (index < 0 || index >= items.Count)
        {
            return null;
        }
        return items[index];
    }

    public void Reposition()
    {
        UIGrid grid = GetComponent<UIGrid>();
        if (grid != null)
        {
            grid.Reposition();
        }
    }

    private List<ASUIItemBase> Items()
    {
        List<ASUIItemBase> items = new List<ASUIItemBase>();
        for (int i = 0; i < transform.childCount; i++)
        {
            ASUIItemBase item = transform.GetChild(i).GetComponent<ASUIItemBase>();
            if (item != null)
            {
                items.Add(item);
            }
        }
        return items;
    }
}
