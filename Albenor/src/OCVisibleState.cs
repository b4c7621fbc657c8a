/// <summary>
/// Two visibility states an object can be in: Visible or Invisible.
/// </summary>
public enum OCVisibleState
{
    Visible,
    Invisible
}
