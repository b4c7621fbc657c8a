/// <summary>
/// A pooled network message: its command id and its data, set up for sending or filled from what
/// was received.
/// </summary>
public abstract class MessageBase : AbstractPoolObject
{
    protected short _commandId;

    public short commandId
    {
        get
        {
            return _commandId;
        }
        set
        {
            _commandId = value;
        }
    }

    public virtual void Init(short cmdId)
    {
        _commandId = cmdId;
    }

    public abstract void InitAsSendMessage();

    public abstract void SetBuffer(byte[] data);

    /// <summary>
    /// Called by a network once the message is on its way; a plain message has nothing to do then.
    /// </summary>
    public void OnSent()
    {
    }
}
