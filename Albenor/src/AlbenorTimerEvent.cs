/// <summary>
/// What an AlbenorTimer reports. The first param of TimeStart, TimeUpdate and TimeInterval is the
/// time left; Tick is the per-frame update under the name the countdown dialogs use.
/// </summary>
public enum AlbenorTimerEvent
{
    TimeStart,
    TimeUpdate,
    TimeInterval,
    TimeUp,
    Stopped,
    Tick = TimeUpdate
}
