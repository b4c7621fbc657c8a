/*
 * Sends one-off text requests over HTTP and, each frame, sorts pending requests into received
 * messages and failed ones. A URL set by Connect serves the next send only. Failures are recycled
 * in a batch and reported as one MissConnection event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SimpleWWWNetwork : AbstractNetwork {
	
	private string mCurUrl;
	
	private MessageFactoryBase<SimpleWWWMessage> _msgFactory = new MessageFactoryBase<SimpleWWWMessage>();
	
	protected List<SimpleWWWMessage> WWWRequest = new List<SimpleWWWMessage>();
	protected List<SimpleWWWMessage> errorMessageList = new List<SimpleWWWMessage> ();

	public override void Connect (string param)
	{
		mCurUrl = param;
	}

	public override MessageBase GetMessage (short commandId)
	{      
		MessageBase message = _msgFactory.getSendMessage();
		message.Init(commandId);                
		return message;
		
	}
    
	public SimpleWWWMessage GetMessage() {
		return GetMessage(0) as SimpleWWWMessage;
	}
	

	public override void SendMessage (MessageBase message)
	{
		SimpleWWWMessage _msg = message as SimpleWWWMessage;
		try {
			if(string.IsNullOrEmpty(mCurUrl)) {
				Debug.LogError("No url specified!");
				return;
			}
			
			_msg.OverrideUrl(mCurUrl);
			// The URL is consumed, so every send needs its own Connect call first; with none, the
			// message is logged and is neither tracked nor pooled.
			mCurUrl = null;
			_msg.Send();
			_msg.OnSent();
			WWWRequest.Add(_msg);
		} catch(Exception) {
			Debug.LogError("SendMessage [" + _msg.commandId + "]");
			// A failed send is recycled and reported in the next FrameUpdate.
			errorMessageList.Add(_msg);
		}
	}
	
	public override void HandleMsgProcessException (Exception e)
	{
		Debug.LogError(e.ToString());
	}

	public override void RecycleMessage (MessageBase message)
	{
		SimpleWWWMessage _msg = message as SimpleWWWMessage;
		WWWRequest.Remove(_msg);
		_msg.Dispose();
		_msgFactory.PutToPool(_msg);
	}	

	public override bool CanProcessCheck ()
	{
		return true;
	}	
	

	public override void FrameUpdate (float deltaTime)
	{
		// Error is checked before Done; a finished request stays in WWWRequest until
		// RecycleMessage removes it.
		foreach (SimpleWWWMessage msg in WWWRequest) {
			if(msg.Error) {
				errorMessageList.Add (msg);
			} else if(msg.Done) {
				msg.ResetBufferIndex();
				_receivedMessages.Add (msg);
			}
		}
		
		// Recycling here, after the loop, keeps WWWRequest unchanged while it is being enumerated.
		if (errorMessageList.Count > 0) {
			foreach (SimpleWWWMessage m in errorMessageList) {
				Debug.LogError (m.ErrorInfo);
				RecycleMessage (m);
			}
			
			errorMessageList.Clear ();
			
			InvokeOnNetworkEvent (NetworkEventType.MissConnection, null);
		}
		base.FrameUpdate (deltaTime);
	}


}
