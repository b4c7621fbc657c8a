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
}
