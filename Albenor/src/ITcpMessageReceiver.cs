using System.Collections.Generic;
using System.Net.Sockets;

/// <summary>
/// Reads messages from a connected socket into the network's received list.
/// </summary>
public interface ITcpMessageReceiver
{
    void Startup();

    MessageFactoryDele GetMessage { get; set; }

    void SetNetwork(Socket socket, List<MessageBase> receiveList);

    void Stop();
}
