/// <summary>
/// The kind of a scene resource component (ASceneResData).
/// </summary>
public enum AlbenorSceneResDataType
{
    Basic,
    Camera,
    Pathfinding,
    Area
}
