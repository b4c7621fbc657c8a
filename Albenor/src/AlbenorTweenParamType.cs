/// <summary>
/// The keys of a camera's parameters (SceneCameraData.GetCamParams).
/// </summary>
public enum AlbenorTweenParamType
{
    Distance,
    Rotation,
    Offset,
    Position
}
