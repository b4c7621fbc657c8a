using UnityEngine;

/// <summary>
/// The object that holds a wrapping container's item views; SUIWrapContainerWidget clears and
/// releases it with its screen.
/// </summary>
public class SUIWrapContainer : MonoBehaviour
{
    /// <summary>
    /// Destroys the item views under it.
    /// </summary>
    public void Clear()
    {
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            Destroy(transform.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Takes the container off its object.
    /// </summary>
    public void Release()
    {
        Destroy(this);
    }
}
