using UnityEngine;

/// <summary>
/// The object that holds a container's item views; SUIContainerWidget binds it.
/// </summary>
public class SUIItemContainer : MonoBehaviour
{
}
