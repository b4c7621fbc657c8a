/*
 * Runs each network type against a loopback server on a background thread and checks the bytes
 * each side writes and reads. TcpServer serves one socket connection and HttpServer answers POSTs
 * through a reply delegate; both servers and DoubleAndUpper share the same exchange: double the
 * int and upper-case the string. The TCP servers build frame heads byte by byte, so the asserts
 * also pin down the head layouts, command numbering and session echo. Tests call Host.Start,
 * Startup, Connect, then SendMessage, and wait with Host.RunUntil for a listener to fill a
 * variable, calling Terminate and Stop in finally.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using ProtoBuf;
using UnityEngine;
using Xunit;

/// <summary>
/// A protobuf contract with one int and one string, round-tripped by the ProtoBufTcp test.
/// </summary>
[ProtoContract]
public class ProtoPoint
{
    [ProtoMember(1)]
    public int x;

    [ProtoMember(2)]
    public string name;
}

public class NetworkTests
{
    private delegate void ServeDele(Socket client);

    private delegate byte[] ReplyDele(byte[] body);

    /// <summary>
    /// A TCP server on 127.0.0.1 that serves one connection.
    /// </summary>
    private sealed class TcpServer
    {
        /// <summary>
        /// Port 0 lets the operating system choose a free port, which is read back from
        /// LocalEndpoint to build the address.
        /// </summary>
        private readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
        public readonly string address;

        public TcpServer(ServeDele serve)
        {
            _listener.Start();
            // The network's Connect takes "host,port" separated by a comma, and a test splits this
            // back apart to get the port.
            address = "127.0.0.1," + ((IPEndPoint)_listener.LocalEndpoint).Port;
            new Thread(delegate()
            {
                try
                {
                    // Only one connection is accepted; disposing the socket after serve returns
                    // closes it.
                    using (Socket client = _listener.AcceptSocket())
                    {
                        serve(client);
                    }
                }
                catch (SocketException)
                {
                }
            }) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            _listener.Stop();
        }
    }

    /// <summary>
    /// An HTTP server on 127.0.0.1 that answers each POST with the reply to its body.
    /// </summary>
    private sealed class HttpServer
    {
        private readonly HttpListener _listener = new HttpListener();
        public readonly string url;

        public HttpServer(ReplyDele reply)
        {
            // The prefix ends in "/", as HttpListener requires, and the same text is the URL
            // networks connect to.
            url = "http://127.0.0.1:" + Host.FreePort() + "/";
            _listener.Prefixes.Add(url);
            _listener.Start();
            new Thread(delegate()
            {
                try
                {
                    // Serves requests until the listener is stopped; the reply bytes are written
                    // raw with no content type.
                    while (true)
                    {
                        HttpListenerContext context = _listener.GetContext();
                        MemoryStream body = new MemoryStream();
                        context.Request.InputStream.CopyTo(body);
                        byte[] data = reply(body.ToArray());
                        context.Response.OutputStream.Write(data, 0, data.Length);
                        context.Response.Close();
                    }
                }
                catch (HttpListenerException)
                {
                }
            }) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            _listener.Stop();
        }
    }

    /// <summary>
    /// Receive can return fewer bytes than asked for, so this loops until count bytes are in; a
    /// return of 0 means the peer closed, and it becomes a SocketException.
    /// </summary>
    private static byte[] Read(Socket socket, int count)
    {
        byte[] data = new byte[count];
        int read = 0;
        while (read < count)
        {
            int n = socket.Receive(data, read, count - read, SocketFlags.None);
            if (n == 0)
            {
                throw new SocketException();
            }
            read += n;
        }
        return data;
    }

    /// <summary>
    /// The body of a binary request: an int and a UTF string, big-endian. The reply doubles the
    /// int and upper-cases the string.
    /// </summary>
    private static byte[] DoubleAndUpper(byte[] body)
    {
        CustomBufMessage request = new CustomBufMessage();
        request.SetBuffer(body);
        CustomBufMessage reply = new CustomBufMessage();
        reply.InitAsSendMessage();
        reply.writeInt(request.readInt() * 2);
        reply.writeUTF(request.readUTF().ToUpperInvariant());
        // Only the first BuffIndex bytes of the send buffer were written, so only they are copied
        // into the reply.
        byte[] data = new byte[reply.BuffIndex];
        Array.Copy(reply.Buffer, data, data.Length);
        return data;
    }

    [Fact]
    public void NetworksComeByTypeAndHandEachMessageToItsCommandsListeners()
    {
        // Each NetworkType gives its own class, and a value with no network, such as 99, gives
        // null.
        Assert.IsType<TcpNetwork>(NetworkConfig.GetNetwork(NetworkType.TcpMessage));
        Assert.IsType<ProtoBufTcpNetwork>(NetworkConfig.GetNetwork(NetworkType.ProtoBuffTcp));
        Assert.IsType<HttpNetwork>(NetworkConfig.GetNetwork(NetworkType.HttpMessage));
        Assert.IsType<WWWNetwork>(NetworkConfig.GetNetwork(NetworkType.WWWMessage));
        Assert.IsType<SimpleWWWNetwork>(NetworkConfig.GetNetwork(NetworkType.SimpleWWW));
        Assert.IsType<OfflineNetwork>(NetworkConfig.GetNetwork(NetworkType.OfflineMessage));
        Assert.Null(NetworkConfig.GetNetwork((NetworkType)99));

        Host.Start();
        OfflineNetwork network = (OfflineNetwork)NetworkConfig.GetNetwork(NetworkType.OfflineMessage);
        List<short> handled = new List<short>();
        // Listener 1 throws after recording, so the test can check that message 2 is still handed
        // on; command 3 has no listener.
        network.AddMessageListener(1, delegate(MessageBase m) { handled.Add(m.commandId); throw new InvalidOperationException("listener fails"); });
        network.AddMessageListener(2, delegate(MessageBase m) { handled.Add(m.commandId); });
        MessageBase first = network.GetMessage(1);
        MessageBase second = network.GetMessage(2);
        MessageBase third = network.GetMessage(3);
        network.AcceptMessage(first);
        network.AcceptMessage(second);
        network.AcceptMessage(third);
        Host.Frames(2);
        // Only a started network hands messages on.
        Assert.Empty(handled);

        network.Startup(null);
        Host.Frames(2);
        network.Terminate();

        // A failing listener does not stop the next message; every message goes back to the pool.
        Assert.Equal(new short[] { 1, 2 }, handled.ToArray());
        // After Terminate the three messages are back in the pool and come out last-in first-out,
        // whatever command is asked for.
        Assert.Same(third, network.GetMessage(9));
        Assert.Same(second, network.GetMessage(9));
        Assert.Same(first, network.GetMessage(9));
    }

    [Theory]
    [InlineData(1)]
    [InlineData(8000)]
    public void TcpSendsItsFrameAndReadsTheReplyWithCommandSessionAndPayload(int repeat)
    {
        // 8000 times the text makes a body of over 32 KB each way.
        string sent = new StringBuilder().Insert(0, "héllo", repeat).ToString();
        // Ends up as 0x24 << 8 | 0x25 = 0x2425 when the client sends the expected sync bytes.
        int seenHead = 0;
        TcpServer server = new TcpServer(delegate(Socket client)
        {
            // Sync, length, command and session; the length counts the whole frame.
            byte[] head = Read(client, 8);
            // The request head is sync in bytes 0-1, frame length in 2-3, command in 4-5 and
            // session in 6-7.
            seenHead = head[0] << 8 | head[1];
            // Shifting bytes gives an unsigned length, so frames above 32 KB in the 8000 case are
            // still read correctly.
            byte[] body = Read(client, (head[2] << 8 | head[3]) - 8);
            byte[] payload = DoubleAndUpper(body);
            // The reply head is 10 bytes: sync, two zero bytes, a two-byte length, command plus
            // one (7 becomes 8) and the session copied back.
            int length = 10 + payload.Length;
            MemoryStream reply = new MemoryStream();
            reply.Write(new byte[] { 0x24, 0x25, 0, 0, (byte)(length >> 8), (byte)length, head[4], (byte)(head[5] + 1), head[6], head[7] }, 0, 10);
            reply.Write(payload, 0, payload.Length);
            // The reply comes in two parts, split inside the session id.
            client.NoDelay = true;
            // NoDelay sends the first 9 bytes on their own, and the 50 ms pause keeps the two
            // parts apart at the client.
            client.Send(reply.ToArray(), 0, 9, SocketFlags.None);
            Thread.Sleep(50);
            client.Send(reply.ToArray(), 9, length - 9, SocketFlags.None);
            // Waits for more data or a close, so the using block does not close the socket before
            // the client reads the reply.
            client.Receive(new byte[1]);
        });
        Host.Start();
        TcpNetwork network = (TcpNetwork)NetworkConfig.GetNetwork(NetworkType.TcpMessage);
        bool connected = false;
        network.OnConnectedEvent += delegate { connected = true; };
        int value = 0;
        string text = null;
        short session = 0;
        // Listens on 8 because the server answers command 7 with 7 + 1.
        network.AddMessageListener(8, delegate(MessageBase m)
        {
            TcpMessage reply = (TcpMessage)m;
            session = reply.SessionId;
            value = reply.readInt();
            text = reply.readUTF();
        });
        network.Startup(null);
        try
        {
            network.Connect(server.address);
            Host.RunUntil(delegate { return connected; });
            TcpMessage message = (TcpMessage)network.GetMessage(7);
            message.writeInt(21);
            message.writeUTF(sent);
            // Read before sending, so it can be compared with the session the server copied into
            // the reply.
            short sentSession = message.SessionId;
            network.SendMessage(message);
            Host.RunUntil(delegate { return text != null; });

            Assert.Equal(0x2425, seenHead);
            Assert.Equal(sentSession, session);
            Assert.Equal(42, value);
            Assert.Equal(sent.ToUpperInvariant(), text);
        }
        finally
        {
            network.Terminate();
            server.Stop();
        }
    }

    [Fact]
    public void TcpReportsARefusedConnectAndThenAServerThatDropped()
    {
        Host.Start();
        List<NetworkEventType> events = new List<NetworkEventType>();
        TcpNetwork refused = (TcpNetwork)NetworkConfig.GetNetwork(NetworkType.TcpMessage);
        refused.OnNetworkEvent += delegate(NetworkEventType type, object arg) { events.Add(type); };
        refused.Startup(null);
        // Nothing should be listening on this port, so the connect is expected to end in
        // ConnectError.
        refused.Connect("127.0.0.1," + Host.FreePort());
        Host.RunUntil(delegate { return events.Contains(NetworkEventType.ConnectError); });
        refused.Terminate();

        // The server resets the connection when the first message comes.
        TcpServer server = new TcpServer(delegate(Socket client)
        {
            Read(client, 1);
            // A linger of zero seconds makes the close at the end of the using block a reset
            // rather than a normal close.
            client.LingerState = new LingerOption(true, 0);
        });
        TcpNetwork network = (TcpNetwork)NetworkConfig.GetNetwork(NetworkType.TcpMessage);
        bool connected = false;
        network.OnConnectedEvent += delegate { connected = true; };
        network.OnNetworkEvent += delegate(NetworkEventType type, object arg) { events.Add(type); };
        network.Startup(null);
        try
        {
            network.Connect(server.address);
            Host.RunUntil(delegate { return connected; });
            // The predicate sends a message each time it is checked, so sending continues until
            // the dropped server surfaces as MissConnection.
            Host.RunUntil(delegate
            {
                network.SendMessage(network.GetMessage(1));
                return events.Contains(NetworkEventType.MissConnection);
            });
        }
        finally
        {
            network.Terminate();
            server.Stop();
        }
    }

    [Theory]
    [InlineData(0)]
    [InlineData(70000)]
    public void ProtoBufTcpRoundTripsAContractThroughTheServer(int extra)
    {
        string name = "gate" + new string('-', extra);
        TcpServer server = new TcpServer(delegate(Socket client)
        {
            // The client sends the long head (two zero bytes, then the length); the reply has the
            // short one, or the long one for a length over two bytes.
            byte[] head = Read(client, 6);
            // The body after the 6-byte head starts with the two command bytes, then the protobuf
            // data.
            byte[] body = Read(client, (head[2] << 24 | head[3] << 16 | head[4] << 8 | head[5]) - 6);
            ProtoPoint point = Serializer.Deserialize<ProtoPoint>(new MemoryStream(body, 2, body.Length - 2));
            point.x *= 2;
            MemoryStream data = new MemoryStream();
            Serializer.Serialize(data, point);
            // The short head is 4 bytes, length plus command; with extra = 70000 the name alone
            // passes 0xFFFF bytes, so the long head is used and its 4 extra bytes are counted.
            int length = 4 + (int)data.Length;
            if (length > 0xFFFF)
            {
                length += 4;
                // For the long head, the two zero bytes and the length's high half come first; the
                // low half and the command follow in the short head's place.
                client.Send(new byte[] { 0, 0, (byte)(length >> 24), (byte)(length >> 16) });
            }
            // Command 5 is answered as 6, which the listener below waits for.
            client.Send(new byte[] { (byte)(length >> 8), (byte)length, body[0], (byte)(body[1] + 1) });
            client.Send(data.ToArray());
            client.Receive(new byte[1]);
        });
        Host.Start();
        ProtoBufTcpNetwork network = (ProtoBufTcpNetwork)NetworkConfig.GetNetwork(NetworkType.ProtoBuffTcp);
        List<NetworkEventType> events = new List<NetworkEventType>();
        network.OnNetworkEvent += delegate(NetworkEventType type, object arg) { events.Add(type); };
        ProtoPoint result = null;
        network.AddMessageListener(6, delegate(MessageBase m) { result = ((ProtoBufTcpMessage)m).GetData<ProtoPoint>(); });
        network.Startup(null);
        try
        {
            network.Connect(server.address);
            Host.RunUntil(delegate { return events.Contains(NetworkEventType.Connected); });
            ProtoBufTcpMessage message = (ProtoBufTcpMessage)network.GetMessage(5);
            ProtoPoint point = new ProtoPoint();
            point.x = 21;
            point.name = name;
            message.SetData(point);
            network.SendMessage(message);
            Host.RunUntil(delegate { return result != null; });

            Assert.Equal(42, result.x);
            Assert.Equal(name, result.name);
        }
        finally
        {
            network.Terminate();
            server.Stop();
        }
    }

    [Theory]
    [InlineData(NetworkType.HttpMessage, 21)]
    [InlineData(NetworkType.WWWMessage, 21)]
    [InlineData(NetworkType.HttpMessage, 100)]
    public void HttpAndWWWPostTheCommandAndPayloadAndReadTheReply(NetworkType type, int number)
    {
        // Twice 100 is the byte 200, which is no UTF-8 text: the reply is read as bytes.
        int command = 0;
        HttpServer server = new HttpServer(delegate(byte[] body)
        {
            // The first two body bytes are the command, big-endian: 300 arrives as 0x01, 0x2C; the
            // rest is the payload.
            command = body[0] << 8 | body[1];
            byte[] rest = new byte[body.Length - 2];
            Array.Copy(body, 2, rest, 0, rest.Length);
            return DoubleAndUpper(rest);
        });
        Host.Start();
        AbstractNetwork network = NetworkConfig.GetNetwork(type);
        int value = 0;
        string text = null;
        // The reply carries no command, and the test expects it under the sent command 300.
        network.AddMessageListener(300, delegate(MessageBase m)
        {
            CustomBufMessage reply = (CustomBufMessage)m;
            value = reply.readInt();
            text = reply.readUTF();
        });
        network.Startup(null);
        try
        {
            network.Connect(server.url);
            CustomBufMessage message = (CustomBufMessage)network.GetMessage(300);
            message.writeInt(number);
            message.writeUTF("héllo");
            network.SendMessage(message);
            Host.RunUntil(delegate { return text != null; });

            Assert.Equal(300, command);
            Assert.Equal(number * 2, value);
            Assert.Equal("HÉLLO", text);
        }
        finally
        {
            network.Terminate();
            server.Stop();
        }
    }

    [Fact]
    public void SimpleWWWPostsATextAndReadsTheTextReply()
    {
        // Echoes the UTF-8 body with "got " in front, so the assert also checks that non-ASCII
        // text survives both ways.
        HttpServer server = new HttpServer(delegate(byte[] body) { return Encoding.UTF8.GetBytes("got " + Encoding.UTF8.GetString(body)); });
        Host.Start();
        SimpleWWWNetwork network = (SimpleWWWNetwork)NetworkConfig.GetNetwork(NetworkType.SimpleWWW);
        string reply = null;
        // SimpleWWW replies are expected under command 0, and GetMessage below takes no command.
        network.AddMessageListener(0, delegate(MessageBase m) { reply = ((SimpleWWWMessage)m).ReadContent(); });
        network.Startup(null);
        try
        {
            network.Connect(server.url);
            SimpleWWWMessage message = network.GetMessage();
            message.SetContent("name=ärne");
            network.SendMessage(message);
            Host.RunUntil(delegate { return reply != null; });

            Assert.Equal("got name=ärne", reply);
        }
        finally
        {
            network.Terminate();
            server.Stop();
        }
    }

    [Theory]
    [InlineData(NetworkType.HttpMessage)]
    [InlineData(NetworkType.WWWMessage)]
    [InlineData(NetworkType.SimpleWWW)]
    public void AnUnreachableUrlEndsInMissConnection(NetworkType type)
    {
        Host.Start();
        AbstractNetwork network = NetworkConfig.GetNetwork(type);
        bool handled = false;
        network.AddMessageListener(0, delegate(MessageBase m) { handled = true; });
        List<NetworkEventType> events = new List<NetworkEventType>();
        network.OnNetworkEvent += delegate(NetworkEventType t, object arg) { events.Add(t); };
        network.Startup(null);
        try
        {
            network.Connect("http://127.0.0.1:" + Host.FreePort() + "/");
            MessageBase message = network.GetMessage(0);
            // Only SimpleWWW messages need text content; the binary messages are sent empty.
            SimpleWWWMessage text = message as SimpleWWWMessage;
            if (text != null)
            {
                text.SetContent("hello");
            }
            network.SendMessage(message);
            Host.RunUntil(delegate { return events.Contains(NetworkEventType.MissConnection); });
            // The extra frames give a second MissConnection time to appear, so the count below
            // checks that it is reported once.
            Host.Frames(3);

            Assert.False(handled);
            Assert.Equal(1, events.FindAll(delegate(NetworkEventType t) { return t == NetworkEventType.MissConnection; }).Count);
        }
        finally
        {
            network.Terminate();
        }
    }

    [Theory]
    [InlineData(false, new byte[] { 0x24, 0x25, 0, 0, 0, 20, 0, 8, 0, 1, 5 })]
    [InlineData(true, new byte[] { 0 })]
    [InlineData(true, new byte[] { 0, 0, 0 })]
    [InlineData(true, new byte[] { 0, 20, 0, 6, 5 })]
    public void AMessageCutShortByTheServerClosingFailsToDecode(bool protoBuf, byte[] part)
    {
        // The server sends the start of a frame (in the length, the long length or the body) and closes.
        TcpServer server = new TcpServer(delegate(Socket client) { client.Send(part); });
        Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
        try
        {
            // A raw socket is used so decode can be called directly, without a network around it.
            socket.Connect(IPAddress.Loopback, int.Parse(server.address.Split(',')[1]));
            ITcpMessage message = protoBuf ? (ITcpMessage)new ProtoBufTcpMessage() : new TcpMessage();
            bool decoded = true;
            // decode blocks on the socket, so it runs on its own thread; decoded starts true, so
            // only a false returned by decode passes.
            Thread reader = new Thread(delegate() { decoded = message.decode(socket); });
            reader.IsBackground = true;
            reader.Start();

            // Waiting at most 5 seconds turns a decode that never returns into a failed assert
            // rather than a stuck test.
            Assert.True(reader.Join(5000), "decode hangs");
            Assert.False(decoded);
        }
        finally
        {
            socket.Close();
            server.Stop();
        }
    }

    [Theory]
    [InlineData(NetworkType.TcpMessage, new byte[] { 0x24, 0x25, 0, 0, 0, 20, 0, 8, 0, 1, 5 })]
    [InlineData(NetworkType.ProtoBuffTcp, new byte[] { 0, 20, 0, 8, 5 })]
    public void AMessageCutShortByTheServerClosingIsNotHandled(NetworkType type, byte[] part)
    {
        TcpServer server = new TcpServer(delegate(Socket client) { client.Send(part); });
        Host.Start();
        AbstractNetwork network = NetworkConfig.GetNetwork(type);
        bool handled = false;
        network.AddMessageListener(8, delegate(MessageBase m) { handled = true; });
        network.Startup(null);
        try
        {
            network.Connect(server.address);
            // Gives the partial frame and the server's close time to arrive before frames are run.
            Thread.Sleep(300);
            Host.Frames(3);

            Assert.False(handled);
        }
        finally
        {
            network.Terminate();
            server.Stop();
        }
    }

    [Fact]
    public void AConnectThatFailsIsReportedOnce()
    {
        // A listener with a full queue leaves the next connect unanswered.
        Socket silent = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
        silent.Bind(new IPEndPoint(IPAddress.Loopback, 0));
        // A backlog of 0 plus the four connects below fills the listener's queue before the
        // networks connect.
        silent.Listen(0);
        IPEndPoint silentEnd = (IPEndPoint)silent.LocalEndPoint;
        List<Socket> queued = new List<Socket>();
        for (int i = 0; i < 4; i++)
        {
            queued.Add(new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp));
            queued[i].BeginConnect(silentEnd, null, null);
        }
        // Lets the queued connects settle before the attempts begin.
        Thread.Sleep(200);
        Host.Start();
        try
        {
            // Protobuf TCP is refused (several times: its callback runs beside the waiting Connect),
            // then gives up on the silent server; TCP is given up on by its caller.
            string refused = "127.0.0.1," + Host.FreePort();
            // Attempts 0 to 5 send ProtoBufTcp to the refused port, attempt 6 sends ProtoBufTcp to
            // the silent listener, and attempt 7 sends TcpMessage to the silent listener.
            for (int attempt = 0; attempt < 8; attempt++)
            {
                string address = attempt < 6 ? refused : "127.0.0.1," + silentEnd.Port;
                AbstractNetwork network = NetworkConfig.GetNetwork(attempt < 7 ? NetworkType.ProtoBuffTcp : NetworkType.TcpMessage);
                int errors = 0;
                network.OnNetworkEvent += delegate(NetworkEventType type, object arg) { errors += type == NetworkEventType.ConnectError ? 1 : 0; };
                network.Startup(null);
                network.Connect(address);
                if (network is TcpNetwork)
                {
                    ((TcpNetwork)network).Disconnect();
                }
                Host.RunUntil(delegate { return errors > 0; });
                // The sleep and frames after the first error give a second report time to arrive
                // before the count must be exactly 1.
                Thread.Sleep(100);
                Host.Frames(2);
                network.Terminate();

                Assert.Equal(1, errors);
            }
        }
        finally
        {
            queued.ForEach(delegate(Socket s) { s.Close(); });
            silent.Close();
        }
    }

    /// <summary>
    /// Answers each message with one of the next command holding twice its int.
    /// </summary>
    private sealed class DoublingHandler : IOfflineMessageHandler
    {
        /// <summary>
        /// Set by the test before Startup, since replies are taken from and handed back to this
        /// network.
        /// </summary>
        public OfflineNetwork network;

        public void AcceptMessage(MessageBase message)
        {
            OfflineMessage sent = (OfflineMessage)message;
            // Setting its own buffer again lets the readInt below read back the int that was
            // written, such as 21.
            sent.SetBuffer(sent.Buffer);
            // The reply uses the next command, so 3 is answered as 4.
            OfflineMessage reply = (OfflineMessage)network.GetMessage((short)(sent.commandId + 1));
            reply.writeInt(sent.readInt() * 2);
            reply.SetBuffer(reply.Buffer);
            // The sent message goes back to the pool, and the reply is queued on the network like
            // a received one.
            network.RecycleMessage(sent);
            network.AcceptMessage(reply);
        }
    }

    [Fact]
    public void OfflineHandsSentMessagesToItsHandlerAndItsRepliesComeByFrame()
    {
        Host.Start();
        OfflineNetwork network = (OfflineNetwork)NetworkConfig.GetNetwork(NetworkType.OfflineMessage);
        DoublingHandler handler = new DoublingHandler();
        handler.network = network;
        int value = 0;
        network.AddMessageListener(4, delegate(MessageBase m) { value = ((OfflineMessage)m).readInt(); });
        // The handler is passed to Startup and receives every sent message.
        network.Startup(handler);
        Host.Frames(1);
        OfflineMessage message = (OfflineMessage)network.GetMessage(3);
        message.writeInt(21);
        network.SendMessage(message);
        // The reply is already queued but reaches listener 4 only after the next frame.
        Assert.Equal(0, value);
        Host.Frames(1);
        network.Terminate();

        Assert.Equal(42, value);
    }
}
