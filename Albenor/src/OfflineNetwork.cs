/*
 * Routes sent messages to a handler passed to Startup instead of a connection. The handler answers
 * by calling AcceptMessage. That queues the message for the base class, which hands it to
 * listeners on a later frame and then returns it to this network's pool. Connect does nothing.
 */
using System;

public class OfflineNetwork : AbstractNetwork, IOfflineMessageHandler
{
    IOfflineMessageHandler mHandler;
    MessageFactoryBase<OfflineMessage> mMessageFactory = new MessageFactoryBase<OfflineMessage>();

    public OfflineNetwork() { }

    public override void Connect(string param)
    {
    }

    public override void Startup(object param)
    {
        base.Startup(param);
        // A param that is not a handler leaves mHandler null, so every later send is only logged
        // as failed.
        if (param is IOfflineMessageHandler)
        {
            mHandler = param as IOfflineMessageHandler;
        }
    }

    public override void SendMessage(MessageBase message)
    {
        SLog.Warnning(this, "SendMessage[" + message.commandId + "]");

        if (mHandler != null)
        {
            mHandler.AcceptMessage(message);
        }
        else
        {
            SLog.Error(this, "Message [" + message.commandId + "] Send Failed! Network has NO handler");
        }
    }

    public void AcceptMessage(MessageBase message)
    {
        // Queued messages are handed out by the base FrameUpdate, because CanProcessCheck is
        // always true here.
        _receivedMessages.Add(message);
    }

    public override void HandleMsgProcessException(Exception e)
    {
        SLog.Exception(this, e);
    }

    public override void RecycleMessage(MessageBase message)
    {
        mMessageFactory.PutToPool(message as OfflineMessage);
    }

    public override MessageBase GetMessage(short commandId)
    {
        OfflineMessage msg = mMessageFactory.getSendMessage();
        msg.Init(commandId);
        return msg;
    }

    public override bool CanProcessCheck()
    {
        return true;
    }
}
