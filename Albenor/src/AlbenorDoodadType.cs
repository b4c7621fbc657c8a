/// <summary>
/// Two doodad kinds; Normal is zero, so it is the default.
/// </summary>
public enum AlbenorDoodadType
{
    Normal,
    Control
}
