using System.Net.Sockets;

/// <summary>
/// A message that writes itself to a socket and reads itself from one.
/// </summary>
public interface ITcpMessage
{
    void encode(Socket output);

    bool decode(Socket input);
}
