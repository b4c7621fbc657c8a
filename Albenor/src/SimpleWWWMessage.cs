/*
 * Request message that posts a text body as UTF-8 to a URL with Unity's WWW and exposes the reply
 * as text. SetContent and OverrideUrl must both run before Send. Done, Error and ReadContent then
 * poll the request until Dispose releases it.
 */
using UnityEngine;
using System;
using System.Text;

public class SimpleWWWMessage : CustomBufMessage {

	private WWW _www;
	private string _wwwUrl;
	
	private string mPostString;
	
	private bool _error;
	
	public SimpleWWWMessage() {

	}
	
	
	public bool Done {
		get {
			return _www.isDone;
		}
	}
	
	public bool Error {
		get {
			// With no WWW object yet, or after Dispose, the message counts as failed.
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
	
	public void SetContent(string content)
	{
		if(content == null) {
			throw new ArgumentNullException("content");
		}
		mPostString = content;
	}
	
	public string ReadContent()
	{
		return _www.text;
	}
	
	public void OverrideUrl(string url)
	{
		if(url == null) {
			throw new ArgumentNullException("url");
		}
		_wwwUrl = url;
	}


	public void Send() {
		// Without SetContent, GetBytes throws on the null string.
		byte[] raw = Encoding.UTF8.GetBytes(mPostString);
		
		_www = new WWW(_wwwUrl, raw);
	}
	
	public void ResetBufferIndex() {
	}
	
	public void Dispose() {
		if(_www != null) {
			_www.Dispose();
			_www = null;
		}
	}
	
	
}
