/// <summary>
/// Something that can have work pending, and tells when that changes.
/// </summary>
public interface IPending
{
    event AlbenorBoolDele OnPendingStateChange;

    bool HavePending { get; }
}
