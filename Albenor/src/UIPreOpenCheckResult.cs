/// <summary>
/// Whether AlbenorGUIManager may show a screen.
/// </summary>
public enum UIPreOpenCheckResult
{
    CanOpen
}
