/// <summary>
/// Four ways an effect attaches; MOUNT is zero, so it is the default.
/// </summary>
public enum FXMountType
{
    MOUNT,
    MOUNT_LOCAL,
    NONE,
    MOUNT_FACE_CAMERA,
}
