/// <summary>
/// Adds nothing to CustomBufMessage and serves as the pooled message type of the offline network.
/// </summary>
public class OfflineMessage : CustomBufMessage
{
}
