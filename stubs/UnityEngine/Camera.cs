// Stand-in for the Unity engine's Camera: nothing is rendered; it is the component that scripts and
// NGUI's camera refer to.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
    }
}
