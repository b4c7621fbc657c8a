/// <summary>
/// Takes the messages an offline network sends, in place of a server.
/// </summary>
public interface IOfflineMessageHandler
{
    void AcceptMessage(MessageBase message);
}
