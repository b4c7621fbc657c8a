/// <summary>
/// Told when a module's screen comes to the front or goes to the back.
/// </summary>
public interface IUIEventListener
{
    void OnUIEnterForground(int moduleId, int uiIndex);

    void OnUIEnterbackground(int moduleId, int uiIndex);
}
