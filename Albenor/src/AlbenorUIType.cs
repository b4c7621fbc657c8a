/// <summary>
/// The UI kit the screens are built with.
/// </summary>
public enum AlbenorUIType
{
    NGUI
}
