/// <summary>
/// When an AlbenorTimer raises its interval event.
/// </summary>
public interface ITimerUpdateHandler
{
    void Setup(float interval);

    bool IsTriggered(float delta);
}
