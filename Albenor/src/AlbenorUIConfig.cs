/// <summary>
/// How the screens are scripted.
/// </summary>
public enum AlbenorUIConfig
{
    UseLua
}
