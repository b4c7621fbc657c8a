using UnityEngine;

/// <summary>
/// Turns its object to face target every frame, after the target has moved.
/// </summary>
public class SimpleBillboard : MonoBehaviour
{
    public Transform target;

    void LateUpdate()
    {
        if (target != null)
        {
            transform.LookAt(target);
        }
    }
}
