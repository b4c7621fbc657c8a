/// <summary>
/// A component on an object that scene areas report to when it enters one (AlbenorSceneArea).
/// </summary>
public interface IAreaTriggle
{
    void EnterArea(int areaId);
}
