// Stand-in for the Unity engine's Animator: no animation runs; scripts only keep a reference to it.
namespace UnityEngine
{
    public class Animator : Behaviour
    {
    }
}
