using UnityEngine;

/// <summary>
/// The view of one item of an SUIFactoryContainer.
/// </summary>
public abstract class ASUIItemBase : MonoBehaviour
{
}
