/// <summary>
/// Two collider shapes; Box is zero, so it is the default.
/// </summary>
public enum ColliderType
{
    Box,
    Capsule
}
