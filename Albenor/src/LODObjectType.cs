/// <summary>
/// The kind of LOD object an item becomes: a decal (LODObjDecal) or a member of a group
/// (AlbenorLODGroup).
/// </summary>
public enum LODObjectType
{
    Decal,
    Group
}
