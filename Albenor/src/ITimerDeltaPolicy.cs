/// <summary>
/// How an AlbenorTimer measures the time that passed in a frame.
/// </summary>
public interface ITimerDeltaPolicy
{
    void OnTimerStart();

    float CalcuDelta(float updaterDelta);
}
