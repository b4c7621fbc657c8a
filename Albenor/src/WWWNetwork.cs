/*
 * Sends binary requests over HTTP to one fixed URL. Each frame, finished requests move into the
 * received list, and failed ones go into a batch that is recycled and reported as one
 * MissConnection event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WWWNetwork : AbstractNetwork {
	
	private string mURL;
	
	private MessageFactoryBase<WWWMessage> _msgFactory = new MessageFactoryBase<WWWMessage>();
	
	protected List<WWWMessage> WWWRequest = new List<WWWMessage>();
	protected List<WWWMessage> errorMessageList = new List<WWWMessage> ();
	

	public override void Connect (string param)
	{
		// Kept and used for every later send. A null URL makes OverrideUrl throw, and that send is
		// then recycled in the next FrameUpdate.
		mURL = param;
	}


	public override MessageBase GetMessage (short commandId)
	{      
		MessageBase message = _msgFactory.getSendMessage();
		message.Init(commandId);                
		return message;
		
	}

	public override void SendMessage (MessageBase message)
	{
		WWWMessage _msg = message as WWWMessage;
		try {
			
			_msg.OverrideUrl(mURL);
			_msg.Send();
			_msg.OnSent();
			WWWRequest.Add(_msg);
		} catch(Exception) {
			Debug.LogError("SendMessage [" + _msg.commandId + "]");
			errorMessageList.Add(_msg);
		}
	}
	
	public override void HandleMsgProcessException (Exception e)
	{
		Debug.LogError(e.ToString());
	}

	public override void RecycleMessage (MessageBase message)
	{
		Debug.LogWarning("RecycleMessage WWWMessage");
		WWWMessage _msg = message as WWWMessage;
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
		// Error wins over Done; a finished request stays tracked until RecycleMessage removes it.
		foreach (WWWMessage msg in WWWRequest) {
			if(msg.Error) {
				errorMessageList.Add (msg);
			} else if(msg.Done) {
				msg.ResetBufferIndex();
				_receivedMessages.Add (msg);
			}
		}
		
		// Recycling after the loop keeps WWWRequest unchanged while it is being enumerated.
		if (errorMessageList.Count > 0) {
			foreach (WWWMessage m in errorMessageList) {
				Debug.LogError (m.ErrorInfo);
				RecycleMessage (m);
			}
			
			errorMessageList.Clear ();
			
			InvokeOnNetworkEvent (NetworkEventType.MissConnection, null);
		}
		base.FrameUpdate (deltaTime);
	}



}
