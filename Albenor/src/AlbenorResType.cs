/// <summary>
/// Kinds of resources; the names form bundle paths ("UI/1000"), so they are spelled as the bundles
/// are named.
/// </summary>
public enum AlbenorResType
{
    UI,
    Shaders,
    ClientData,
    Effects
}
