// Stand-in for the Unity engine's Rigidbody: no physics runs; it keeps its values.
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public bool useGravity = true;
    }
}
