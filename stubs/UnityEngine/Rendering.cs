// Stand-in for the Unity engine's scene render settings enums, used as data fields: the fog mode
// and the reflection mode (UnityEngine.Rendering). Nothing is drawn.
namespace UnityEngine
{
    public enum FogMode
    {
        Linear = 1,
        Exponential = 2,
        ExponentialSquared = 3
    }
}

namespace UnityEngine.Rendering
{
    public enum DefaultReflectionMode
    {
        Skybox = 0,
        Custom = 1
    }
}
