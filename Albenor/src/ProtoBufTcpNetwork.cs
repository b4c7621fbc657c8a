/*
 * Connects to a TCP server for protobuf messages and leaves reading to a separate receiver.
 * Connect(string) obtains the receiver and dials, waiting at most five seconds. On success the
 * receiver's Startup runs, while the connect callback hands it the socket, the inherited received
 * list and the message factory and marks the network connected. Sends encode straight onto the
 * socket, and Disconnect stops the receiver and closes the socket.
 */
using System.Net;
using System.Net.Sockets;
using System;
using UnityEngine;


public class ProtoBufTcpNetwork : AbstractNetwork {
	
	protected volatile Socket _socket;
	
	/// <summary>
	/// Set only by the connect callback; the Connected property reports the socket's own state
	/// instead.
	/// </summary>
	protected volatile bool _connected = false;
	protected volatile NetworkEventType _receiveThreadError;
	
	private ITcpMessageReceiver _receiver;
	
	protected MessageFactoryBase<ProtoBufTcpMessage> _msgFactory = new MessageFactoryBase<ProtoBufTcpMessage>();
	
	public bool Connected {
		get {
			if (_socket == null) {
				return false;
			}
			return _socket.Connected;
		}
	}
	
	public override void Terminate ()
	{
		base.Terminate ();
		if (_connected) {
			Disconnect ();
		}
	}
	
	public override void Connect (string param)
	{
		// Expects "host,port"; without a comma, parts[1] throws here, outside the other overload's
		// try.
		string [] parts = param.Split(",".ToCharArray());
		_receiver = MessageReceiverFactory.CreateCoroutineReceiver<ProtoBufTcpMessage>();
		Connect(parts[0], int.Parse(parts[1]));
	}
	
	/// <summary>
	/// Needs _receiver from Connect(string), since a successful connect calls its Startup.
	/// </summary>
	public void Connect (string ip, int port)
	{
		if(_connected) {
			return;
		}
		AddressFamily addr = AddressFamily.InterNetwork;
		try {
			IPAddress target;
			if(!IPAddress.TryParse(ip, out target)) {
				InvokeOnNetworkEvent(NetworkEventType.ConnectError_InvalidAddress, ip);
				return;
			}
			IPEndPoint end = new IPEndPoint(target, port);
			if(_socket != null) {
				_socket.Disconnect(false);
			}
			_socket = new Socket(addr, SocketType.Stream, ProtocolType.Tcp);
			_socket.NoDelay = true;
			_socket.SendTimeout = 7000;
			IAsyncResult ar = _socket.BeginConnect(end, new AsyncCallback(this.ConnectCallBack), _socket);
			// Blocks the caller for up to 5000 ms; a timeout closes everything through Disconnect
			// without raising an event.
			bool success = ar.AsyncWaitHandle.WaitOne(5000, true);//timeout 5 seconds
			if (!success) {
				Disconnect();
			}
			else if (((Socket)ar.AsyncState).Connected)
			{
				// Reading waits until SetNetwork in the callback activates the receiver, so the
				// callback and this call may come in either order.
				_receiver.Startup();
			}
		} catch(Exception e) {
			Debug.LogError(" IP ["+ip+"] port ["+port+"]"+e.ToString());
			InvokeOnNetworkEvent(NetworkEventType.ConnectError, null);
		}
	}
	public virtual void Disconnect ()
	{
		// The receiver is dropped, so a later connect must go through Connect(string) to get a new
		// one.
		if(_receiver != null) {
			_receiver.Stop();
			_receiver = null;
		}
		
		CloseSocket ();
		_connected = false;
	}
	
	public void DirectSend(byte[] data) {
		if ((_socket == null) || (!_socket.Connected)) {
			Debug.LogWarning("Socket is not ready");
			return;
		}
		
		_socket.Send(data);
	}
	public override MessageBase GetMessage (short commandId)
	{      
		MessageBase message = _msgFactory.getSendMessage();
		message.Init(commandId);                
		return message;
		
	}
	public override void SendMessage (MessageBase message)
	{
		
		ProtoBufTcpMessage protobuf =message as ProtoBufTcpMessage;
		if(protobuf == null) {
			Debug.LogWarning("Try Send invalid message ["+message+"]");
			return;
		}
		try {
			// Sending while not connected does nothing, and only a SocketException raises
			// SendError; other exceptions are dropped.
			if(_connected) {
				protobuf.encode(_socket);
			}
		} catch(Exception e) {
			if(e is SocketException) {
				InvokeOnNetworkEvent(NetworkEventType.SendError, e.ToString());
				Debug.LogError(e.ToString());
			}
		} finally {
			// The message goes back to the pool whatever happened, so the caller must not touch it
			// after this call.
			_msgFactory.PutToPool(protobuf);
		}
	}
	
	
	/// <summary>
	/// Unlike SendMessage, this does not return the message to the pool, so the caller keeps it and
	/// may send it again.
	/// </summary>
	public void SendHeartBeatMessage(MessageBase message)
	{
		
		ProtoBufTcpMessage protobuf =message as ProtoBufTcpMessage;
		if(protobuf == null) {
			Debug.LogWarning("Try Send invalid message ["+message+"]");
			return;
		}
		try {
			if(_connected) {
				protobuf.encode(_socket);
			} else {
				Debug.LogError("TCP is NOT Connected!!");
			}
		} catch(Exception e) {
			if(e is SocketException) {
				InvokeOnNetworkEvent(NetworkEventType.SendError, e.ToString());
				Debug.LogError(e.ToString());
			}
		}
	}

	public override void RecycleMessage (MessageBase message)
	{
		_msgFactory.PutToPool(message as ProtoBufTcpMessage);
		
	}
	
	public override void HandleMsgProcessException (Exception e)
	{
		SLog.Exception(this, e);		
	}
	
	private void ConnectCallBack(IAsyncResult ar) {
		// The socket of this attempt: a connect given up on has already cleared _socket.
		if(((Socket)ar.AsyncState).Connected) {
			OnConnected();
		} else {
			SLog.Error(this, "ASYNC connect failed");
			InvokeOnNetworkEvent(NetworkEventType.ConnectError, null);
			Disconnect();
		}
	}

	protected virtual void OnConnected() {
		// The receiver is wired to the factory and the inherited _receivedMessages list before
		// _connected becomes true.
		_receiver.GetMessage = _msgFactory.getReciveMessage;
		_receiver.SetNetwork(_socket, _receivedMessages);
		_connected = true;
		InvokeOnNetworkEvent(NetworkEventType.Connected, null);
	}
	
	
	public override bool CanProcessCheck ()
	{
		// A pending receive error fails the check once and is cleared; a connected flag with a
		// dropped socket raises MissConnection.
		if(_receiveThreadError != NetworkEventType.None) {
			NetworkEventType et = _receiveThreadError;
			_receiveThreadError = NetworkEventType.None;
			return false;
		}
		
		if(_connected) {
			if(!CheckConnection()) {
				InvokeOnNetworkEvent(NetworkEventType.MissConnection, null);
				return false;
			}
			return true;
		}
		return false;
	}
	
	private bool CheckConnection()
	{
		if(_socket != null) {
			if(_socket.Connected) {
				return true;
			} else {
				return false;
			}
		} else {
			return false;
		}
	}
	private void CloseSocket() {
		_connected = false;
		
		if(_socket != null) {
			
			try {
				// Shutdown runs only on a connected socket; Close and nulling always run in
				// finally, even if Shutdown throws.
				if(_socket.Connected) {
					Debug.LogWarning("Close socket");
					_socket.Shutdown(SocketShutdown.Both);
				}
			} catch(Exception e) {
				Debug.LogError("CloseSocket Exception[" + e.ToString() + "]");               
			} finally {
				Debug.Log("close socket");
				_socket.Close();
				_socket = null;
			}
		}
	}
	
	
	public static string GetIPv6(string host, string port) {
		return host + "&&ipv4";
	}

	private void getIPType(string serverIp, string serverPorts, out string newServerIp, out AddressFamily mIPType) {
		mIPType = AddressFamily.InterNetwork;
		newServerIp = serverIp;
		try
		{
			string res = GetIPv6(serverIp, serverPorts);
			if (!string.IsNullOrEmpty(res))
			{
				// GetIPv6 returns the host plus "&&ipv4", so the split gives the host and "ipv4".
				// Only "ipv6" would change the outputs, which otherwise stay serverIp and
				// InterNetwork.
				string[] serverInfo = System.Text.RegularExpressions.Regex.Split(res, "&&");
				if (serverInfo != null && serverInfo.Length >= 2)
				{
					string type = serverInfo[1];
					if (type == "ipv6")
					{
						newServerIp = serverInfo[0];
						mIPType = AddressFamily.InterNetworkV6;
					}
				}
			}
		}
		catch (Exception e)
		{
			UnityEngine.Debug.LogError("ipv6: " + e.Message);
		}
	}

}
