/// <summary>
/// The kind of scene camera data: FollowCameraData or FixTransformCameraData.
/// </summary>
public enum AlbenorCameraType
{
    Follow,
    FixTransform
}
