/*
 * Binary request message sent by HTTP POST with Unity's WWW: the body is the command id followed
 * by the message buffer, and the reply's bytes become the new buffer.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class WWWMessage : CustomBufMessage {

	private WWW _www;
	private string _wwwUrl;
	
	private bool _error;
	
	public WWWMessage() {

	}
	
	
	public bool Done {
		get {
			return _www.isDone;
		}
	}
	
	public bool Error {
		get {
			if(_www != null) {
				return !string.IsNullOrEmpty(_www.error);
			}
			return true;
		}
	}
	
	public string ErrorInfo {
		get {
			if(_www != null) {
				return _www.error;
			}
			return "Missing WWW instance";
		}
	}
	
	public override void InitAsSendMessage ()
	{
		base.InitAsSendMessage ();
	}


	public void OverrideUrl(string url)
	{
		if(url == null) {
			throw new ArgumentNullException("url");
		}
		_wwwUrl = url;
	}

	public void Send() {
		Debug.LogWarning("Send WWW Msg [" + _wwwUrl + "]");
		
		List<byte> sendData = new List<byte>();
		
		// Command id in two big-endian bytes: 0x0203 gives 0x02, 0x03.
		sendData.Add((byte) ((commandId & 0xFF00) >> 8));
		sendData.Add((byte) (commandId & 0xFF));
		sendData.AddRange(Buffer);
		_www = new WWW(_wwwUrl, sendData.ToArray());
	}
	
	public void ResetBufferIndex() {
		// Reads the reply bytes, so it needs the WWW object that Send created.
		SetBuffer(_www.bytes);
	}
	
	public void Dispose() {
		if(_www != null) {
			_www.Dispose();
			_www = null;
		}
	}
	
	
}
