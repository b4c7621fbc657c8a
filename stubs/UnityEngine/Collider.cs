// Stand-in for the Unity engine's colliders: no physics runs. A contact reaches a script as the
// engine's OnTriggerEnter(Collider) message, sent with SendMessage.
namespace UnityEngine
{
    public class Collider : Component
    {
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
    }

    public class CapsuleCollider : Collider
    {
    }
}
