/*
 * Polls a TCP socket once per frame from a Unity coroutine and adds each decoded message to a
 * shared list. Startup starts the loop. Nothing is read until SetNetwork has handed over the
 * socket and list and the GetMessage factory is set. Stop only clears flags and references, and
 * Update then stops the coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using System.Net.Sockets;
using UnityEngine;



public class CoroutineMessageReceiver : MonoBehaviour, ITcpMessageReceiver 
{
	public bool isDebug;
	
	private List<MessageBase> mReceiveList;
	private Socket _socket;
	
	private Coroutine mCoroutine;
	private MessageFactoryDele mGetMessage;
	
	private bool mReceiveActive;
	private bool mCoroutineRunning;


	public void Startup() {
		mCoroutineRunning = true;
		mCoroutine = StartCoroutine(Receive());
	}

	#region ITcpReceive implementation

	public MessageFactoryDele GetMessage {
		get {
			return mGetMessage;
		}
		set {
			mGetMessage = value;
		}
	}
	public void SetNetwork (Socket socket, List<MessageBase> receiveList)
	{
		mReceiveList = receiveList;
		_socket = socket;
		mReceiveActive = true;
		if(isDebug)	Debug.Log ("CoroutineMessageReceiver Receive Start");
	}

	public void Stop ()
	{	
		if(isDebug)	Debug.Log ("CoroutineMessageReceiver StopCoroutine");	
		mReceiveActive = false;
		mCoroutineRunning = false;
		mReceiveList = null;
		_socket = null;
	}

	#endregion
	
	IEnumerator Receive() {
		while(true) {
			if(mReceiveActive && _socket != null && _socket.Connected && _socket.Available > 0) {
				MessageBase msg = GetMessage();
				ITcpMessage tcpMsg = msg as ITcpMessage;
				// A message that is not an ITcpMessage is added unread; one whose decode fails is
				// dropped.
				if(tcpMsg == null || tcpMsg.decode(_socket)) {
					mReceiveList.Add(msg);
				}
				if(isDebug)	Debug.LogWarning ("ReceiveMessage["+msg.commandId+"]");
			}
			yield return 1;
		}
	}

	void Update () {
		// Stop also clears mReceiveActive, so until this runs the loop skips the nulled list and
		// socket.
		if(!mCoroutineRunning && mCoroutine != null) {
			StopCoroutine(mCoroutine);
			mCoroutine = null;
		}
	}

}
