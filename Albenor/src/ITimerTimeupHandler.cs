/// <summary>
/// When an AlbenorTimer runs out.
/// </summary>
public interface ITimerTimeupHandler
{
    float LeftTime { get; }

    void Setup(float duration);

    void Extend(float extention);

    bool IsTimeup(float delta);
}
