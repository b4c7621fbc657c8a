/*
 * Connects to a TCP server without blocking and reads frames on its own background thread. Connect
 * starts an asynchronous connect. The callback starts the receive thread, marks the network
 * connected and raises OnConnectedEvent. The thread decodes TcpMessage frames and adds them to the
 * inherited received list under a lock. Sends encode on the caller's thread, and Disconnect stops
 * the thread and closes the socket.
 */
using System.Net;
using System.Net.Sockets;
using System;
using System.IO;
using UnityEngine;
using System.Threading;


public class TcpNetwork : AbstractNetwork {
    public event AlbenorSimpleDele OnConnectedEvent;
	
	protected volatile Socket _socket;
	
	protected volatile bool __connected = false;

	protected bool _connected {
		get {
			return __connected;
		}
		set {
			__connected = value;
			Debug.Log("_connected ["+__connected+"]");
		}
	}
	
	/// <summary>
	/// Set once a connect has started; EndConnect uses it to disconnect the previous socket before
	/// a new one is made.
	/// </summary>
	protected IAsyncResult connectAr;
	
	private Thread _receiveThread;
	
	protected bool _receiveThreadRunning = false;
	protected volatile NetworkEventType _receiveThreadError;
	
	protected MessageFactoryBase<TcpMessage> _msgFactory = new MessageFactoryBase<TcpMessage>();
	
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
		Connect(parts[0], int.Parse(parts[1]));
	}
	
	public void Connect (string ip, int port)
	{
			Debug.Log("Connect ["+ip+"]["+port+"]["+_connected+"]");
			if(_connected) {
				return;
			}
		
			try {
				IPAddress target;

				if(!IPAddress.TryParse(ip, out target)) {
					InvokeOnNetworkEvent(NetworkEventType.ConnectError_InvalidAddress, ip);
					return;
				}

				IPEndPoint end = new IPEndPoint(target, port);

				EndConnect();
				_socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
				_socket.NoDelay = true;
				SLog.Log(this, "Begin ASYNC_CONNECT");
				// Returns at once; success or failure arrives later in ConnectCallBack.
				connectAr = _socket.BeginConnect(end, new AsyncCallback(this.ConnectCallBack), _socket);
			} catch(Exception e) {
                Debug.LogError(" IP ["+ip+"] port ["+port+"]"+e.ToString());
				InvokeOnNetworkEvent(NetworkEventType.ConnectError, null);
			}
	}
	
	private void ConnectCallBack(IAsyncResult ar) {
		if(((Socket)ar.AsyncState).Connected) {
			OnConnected();
		} else {
			SLog.Error(this, "ASYNC connect failed");
			InvokeOnNetworkEvent(NetworkEventType.ConnectError, null);
			Disconnect();
		}
	}
	

	protected virtual void OnConnected() {
		_receiveThread = new Thread(new ThreadStart(ReceiveThread));
		_receiveThread.Name = "TCP Receive Thread";
		_receiveThread.IsBackground = true;
		// The run flag is set before Start so the thread's loop does not exit at once; _connected
		// follows.
		_receiveThreadRunning = true;
		_receiveThread.Start();
		_connected = true;

		if(OnConnectedEvent != null) {
			OnConnectedEvent();
		}
	}
	
    
	public void EndConnect() {
		if(_socket != null && connectAr != null) {
			_socket.Disconnect(false);
		}
	}

	public virtual void Disconnect ()
	{
		// Clearing the run flag first lets the receive thread leave its loop at the next check;
		// then the socket is closed and nulled.
		if(_receiveThreadRunning) {
			_receiveThreadRunning = false;
		}
		CloseSocket ();
		
		_connected = false;
	}
	

	
	public override bool CanProcessCheck ()
	{
		if(_receiveThreadError != NetworkEventType.None) {
			NetworkEventType et = _receiveThreadError;
			_receiveThreadError = NetworkEventType.None;
			return false;
		}
		
		// Both flags are needed. A pending receive error fails the check once and clears itself,
		// and a dropped socket raises MissConnection.
		if(_connected && _receiveThreadRunning) {
			if(!CheckConnection()) {
				InvokeOnNetworkEvent(NetworkEventType.MissConnection, null);
				return false;
			}
			return true;
		}
		return false;
	}
	
	public override MessageBase GetMessage (short commandId)
	{      
		MessageBase message = _msgFactory.getSendMessage();
		message.Init(commandId);                
		return message;
	}
	public override void SendMessage (MessageBase message)
	{
		
		TcpMessage tcpMessage =message as TcpMessage;
		if(tcpMessage == null) {
			Debug.LogWarning("Try Send invalid message ["+message+"]");
			return;
		}
		try {
			if(_connected) {
				tcpMessage.encode(_socket);
			} else {
				Debug.LogError("TCP is NOT Connected!!");
			}
		} catch(Exception e) {
			if(e is SocketException) {
				InvokeOnNetworkEvent(NetworkEventType.SendError, e.ToString());
				Debug.LogError(e.ToString());
			}
		} finally {
			// The message goes back to the pool even when not connected or when the send failed,
			// so the caller must drop it.
			_msgFactory.PutToPool(tcpMessage);
		}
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
	
	protected virtual void CollectMessage(TcpMessage msg) {
		// Runs on the receive thread, so it adds under the list's lock.
		lock (_receivedMessages) {
			_receivedMessages.Add(msg);
		}
	}
	
	private void CloseSocket() {
		_connected = false;
		
		if(_socket != null) {
			
			try {
				if(_socket.Connected) {
					_socket.Shutdown(SocketShutdown.Both);
				}
			} catch(Exception e) {
                Debug.LogError("CloseSocket Exception[" + e.ToString() + "]");               
			} finally {
				_socket.Close();
				_socket = null;
			}
		}
	}
    
    private void ReceiveThread() {
        Debug.Log(string.Format("[Thread Start]{0}", AppDomain.GetCurrentThreadId()));
        
        while(_receiveThreadRunning) {
            try {
                // With no data, the loop goes straight back to the run-flag check. A decode
                // failure skips the message, and errors are logged without ending the thread.
                if(_socket.Connected && _socket.Available > 0) {
					TcpMessage msg = _msgFactory.getReciveMessage();
                    if(msg.decode(_socket)) {
						CollectMessage(msg);
					}
                } else {
                    continue;
                }
            } catch(Exception e) {
                Debug.LogError(e.ToString());
            }
            
            
        }

        Debug.Log("[Thread Stop]");
    }
    

    
    

	public override void HandleMsgProcessException (Exception e)
	{
		SLog.Exception(this, e);		
	}
	
	
	public override void RecycleMessage (MessageBase message)
	{
		_msgFactory.PutToPool(message as TcpMessage);
		
	}
    
}
