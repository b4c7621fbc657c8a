/// <summary>
/// Hands out messages of one type from AlbenorObjectPoolManager and takes them back. Receive
/// threads take messages too, so the pool is used under a lock.
/// </summary>
public class MessageFactoryBase<T> where T : MessageBase
{
    public T getSendMessage()
    {
        T message = getReciveMessage();
        message.InitAsSendMessage();
        return message;
    }

    public T getReciveMessage()
    {
        lock (typeof(AlbenorObjectPoolManager))
        {
            return AlbenorObjectPoolManager.GetFromPool<T>();
        }
    }

    public void PutToPool(T message)
    {
        if (message == null)
        {
            return;
        }
        lock (typeof(AlbenorObjectPoolManager))
        {
            AlbenorObjectPoolManager.PutToPool(message);
        }
    }
}
