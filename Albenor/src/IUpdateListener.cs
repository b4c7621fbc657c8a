/// <summary>
/// Called by SDevidedUpdater while registered; the queue the listener lands in sets how often.
/// </summary>
public interface IUpdateListener
{
    void FrameUpdate(float deltaTime);
}
