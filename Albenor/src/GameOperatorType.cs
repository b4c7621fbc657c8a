/// <summary>
/// Which operator publishes the game; AlbenorGameConfiger keeps it as a setting.
/// </summary>
public enum GameOperatorType
{
    None
}
