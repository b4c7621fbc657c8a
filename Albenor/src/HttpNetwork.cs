/*
 * Sends HttpMessages to the URL given to Connect and polls them every frame. Finished messages go
 * to the received queue that the base FrameUpdate hands to listeners and recycles. Failed messages
 * are logged, dropped and reported by one MissConnection event per frame.
 */
using System;
using System.Collections.Generic;

public class HttpNetwork : AbstractNetwork
{

    private string mURL;

    private MessageFactoryBase<HttpMessage> _msgFactory = new MessageFactoryBase<HttpMessage>();

    protected List<HttpMessage> _httpRequestList = new List<HttpMessage>();
    protected List<HttpMessage> errorMessageList = new List<HttpMessage>();

    public HttpNetwork() { }

    public override void Connect(string param)
    {
        mURL = param;
    }

    public override MessageBase GetMessage(short commandId)
    {
        MessageBase msg = _msgFactory.getSendMessage();
        msg.Init(commandId);
        return msg;
    }

    public override void SendMessage(MessageBase message)
    {
        HttpMessage hmsg = message as HttpMessage;
        try
        {
            hmsg.OverrideUrl(mURL);
            hmsg.Send();
            _httpRequestList.Add(hmsg);
        }
        catch
        {
            // A synchronous failure in Send is reported by the next FrameUpdate.
            errorMessageList.Add(hmsg);
        }
    }


    public override void HandleMsgProcessException(Exception e)
    {
        UnityEngine.Debug.LogError(e);
    }

    public override void RecycleMessage(MessageBase message)
    {
        HttpMessage hmsg = message as HttpMessage;
        // Removing the message here means a delivered message is not queued again on the next
        // scan.
        _httpRequestList.Remove(hmsg);
        hmsg.Dispose();
        _msgFactory.PutToPool(hmsg);
    }

    public override bool CanProcessCheck()
    {
        return true;
    }

    public override void FrameUpdate(float deltaTime)
    {
        foreach (var hmsg in _httpRequestList)
        {
            // Error is checked before Done, so a message with both flags set counts as an error.
            if (hmsg.Error) { errorMessageList.Add(hmsg); }
            else if (hmsg.Done)
            {
                _receivedMessages.Add(hmsg);
            }
        }

        if (errorMessageList.Count > 0)
        {
            // Raised once per frame however many messages failed.
            InvokeOnNetworkEvent(NetworkEventType.MissConnection, null);
        }

        foreach (var hmsg in errorMessageList)
        {
            UnityEngine.Debug.LogError(hmsg.ErrorInfo);
            _httpRequestList.Remove(hmsg);
        }
        errorMessageList.Clear();

        base.FrameUpdate(deltaTime);
    }
}
