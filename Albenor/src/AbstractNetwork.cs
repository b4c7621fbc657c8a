using System;
using System.Collections.Generic;

public delegate void NetworkMessageDele(MessageBase message);

public delegate void NetworkEventDele(NetworkEventType eventType, object arg);

/// <summary>
/// The base of every network. Once started it is updated every frame by SDevidedUpdater: it hands
/// each received message to the listeners of its command id and then recycles it, and raises the
/// network events on the main thread, whichever thread reported them.
/// </summary>
public abstract class AbstractNetwork : IHFUpdateListener
{
    private class NetworkEvent
    {
        public NetworkEventType eventType;
        public object arg;
    }

    /// <summary>
    /// Receive threads add to it; take it under its lock.
    /// </summary>
    protected List<MessageBase> _receivedMessages = new List<MessageBase>();

    private List<NetworkEvent> _events = new List<NetworkEvent>();
    private Dictionary<short, NetworkMessageDele> _messageListeners = new Dictionary<short, NetworkMessageDele>();

    public event NetworkEventDele OnNetworkEvent;

    public abstract void Connect(string param);

    public abstract MessageBase GetMessage(short commandId);

    public abstract void SendMessage(MessageBase message);

    public abstract void HandleMsgProcessException(Exception e);

    public abstract void RecycleMessage(MessageBase message);

    /// <summary>
    /// Whether the received messages may be handed on this frame.
    /// </summary>
    public abstract bool CanProcessCheck();

    public virtual void Startup(object param)
    {
        SDevidedUpdater.AddUpdateListener(this);
    }

    public virtual void Terminate()
    {
        SDevidedUpdater.RemoveUpdateListener(this);
    }

    public void AddMessageListener(short commandId, NetworkMessageDele listener)
    {
        NetworkMessageDele listeners;
        _messageListeners.TryGetValue(commandId, out listeners);
        _messageListeners[commandId] = listeners + listener;
    }

    public virtual void FrameUpdate(float deltaTime)
    {
        bool canProcess = CanProcessCheck();

        NetworkEvent[] events;
        lock (_events)
        {
            events = _events.ToArray();
            _events.Clear();
        }
        foreach (NetworkEvent e in events)
        {
            if (OnNetworkEvent != null)
            {
                OnNetworkEvent(e.eventType, e.arg);
            }
        }

        if (!canProcess)
        {
            return;
        }

        MessageBase[] messages;
        lock (_receivedMessages)
        {
            messages = _receivedMessages.ToArray();
            _receivedMessages.Clear();
        }
        foreach (MessageBase message in messages)
        {
            try
            {
                NetworkMessageDele listeners;
                if (_messageListeners.TryGetValue(message.commandId, out listeners))
                {
                    listeners(message);
                }
            }
            catch (Exception e)
            {
                HandleMsgProcessException(e);
            }
            RecycleMessage(message);
        }
    }

    /// <summary>
    /// Safe from any thread: the event is raised on the next frame.
    /// </summary>
    protected void InvokeOnNetworkEvent(NetworkEventType eventType, object arg)
    {
        NetworkEvent e = new NetworkEvent();
        e.eventType = eventType;
        e.arg = arg;
        lock (_events)
        {
            _events.Add(e);
        }
    }
}
