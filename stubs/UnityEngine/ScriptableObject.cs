// Stand-in for the Unity engine's ScriptableObject: a data asset whose serialized fields the asset
// reader fills from its JSON.
namespace UnityEngine
{
    public class ScriptableObject : Object
    {
    }
}
