// Stand-in for NGUI's NGUITools: the helpers the UI code calls on the engine's objects.
using UnityEngine;

public static class NGUITools
{
    /// <summary>
    /// A copy of prefab under parent, at its origin with no rotation and unit scale, on its layer.
    /// </summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = (GameObject)Object.Instantiate(prefab, parent.transform);
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.one;
        go.layer = parent.layer;
        return go;
    }

    public static T AddMissingComponent<T>(GameObject go) where T : Component
    {
        T comp = go.GetComponent<T>();
        if (comp == null)
        {
            comp = go.AddComponent<T>();
        }
        return comp;
    }

    public static void SetActive(GameObject go, bool state)
    {
        go.SetActive(state);
    }

    /// <summary>
    /// Shifts the depth of every panel under a panel's object, or else of every widget under the
    /// object, by adjustment.
    /// </summary>
    public static void AdjustDepth(GameObject go, int adjustment)
    {
        if (go.GetComponent<UIPanel>() != null)
        {
            foreach (UIPanel panel in go.GetComponentsInChildren<UIPanel>(true))
            {
                panel.depth += adjustment;
            }
            return;
        }
        foreach (UIWidget widget in go.GetComponentsInChildren<UIWidget>(true))
        {
            widget.depth += adjustment;
        }
    }

    public static void Destroy(Object obj)
    {
        Object.Destroy(obj);
    }

    /// <summary>
    /// Marks the object changed so it is drawn again; nothing is drawn here.
    /// </summary>
    public static void SetDirty(Object obj)
    {
    }
}
