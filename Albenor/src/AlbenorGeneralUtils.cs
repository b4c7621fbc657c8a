using System;
using UnityEngine;

public static class AlbenorGeneralUtils
{
    /// <summary>
    /// The object's component of that type, added when it has none.
    /// </summary>
    public static T EnsureComponent<T>(this GameObject go) where T : Component
    {
        return (T)EnsureComponent(go, typeof(T));
    }

    public static Component EnsureComponent(GameObject go, Type type)
    {
        Component component = go.GetComponent(type);
        if (component == null)
        {
            component = go.AddComponent(type);
        }
        return component;
    }

    /// <summary>
    /// The id at the head of a resource name, before the first '_': "19800_zouyan" gives "19800"; a
    /// name without '_' is its own id.
    /// </summary>
    public static string ResNameToID(string name)
    {
        int index = name.IndexOf('_');
        return index < 0 ? name : name.Substring(0, index);
    }
}
