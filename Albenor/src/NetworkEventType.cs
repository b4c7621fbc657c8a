/// <summary>
/// What a network reports to its event listeners. None, the default, means nothing happened.
/// </summary>
public enum NetworkEventType
{
    None,
    Connected,
    ConnectError,
    ConnectError_InvalidAddress,
    SendError,
    MissConnection
}
