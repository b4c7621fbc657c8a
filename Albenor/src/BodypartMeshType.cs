/// <summary>
/// A single body-part mesh kind, Normal, which is also the default.
/// </summary>
public enum BodypartMeshType
{
    Normal
}
