/*
 * Frames a message for a raw TCP stream. An outgoing frame is a 6-byte head (sync 0x2425, 16-bit
 * total length, command id), a 2-byte session id and the body. An incoming frame has an 8-byte
 * head with a 32-bit length, then the session id and the body. All fields are big-endian, and
 * decode keeps reading until each part is complete.
 */
using System.Net.Sockets;
using UnityEngine;
using System.Collections.Generic;




public class TcpMessage : CustomBufMessage, ITcpMessage {
        
	public TcpMessage()
	{
	}
	
	protected const short SESSION_ID_LENGTH = 2;
	public const byte SendHeadLength = 6;//Sync:2,Length:2,CommandId:2
	public const byte ReceiveHeadLength = 8;//Sync:2,Length:4,CommandId:2
	public const byte CommandIdOffset = 0;
	public const short FixTcpMessageHead = 0x2425;
	
	protected int _receiveMessageLength;
	protected short _sessionId;
	private byte _serverId;
	private int _totalLength;
	private int _dataLength;
	private byte[] _sendSession = new byte[SESSION_ID_LENGTH];
	protected byte[] _sendHead = new byte[SendHeadLength];
	protected byte[] _reciveHead = new byte[ReceiveHeadLength];
	protected byte[] _bodyBuffer = new byte[NetworkConfig.MessageBodySize];
	
	protected void EncodeSessionId() {
		// Big-endian split: session 0x0102 becomes bytes 0x01, 0x02.
		_sendSession[0] = (byte)((_sessionId & 0xFF00) >> 8);
		_sendSession[1] = (byte)(_sessionId & 0xFF);
	}
	
	private void DecodeSessionId(Socket input) {
		int byte_read_sessionId = 0;
		do {
			byte_read_sessionId += Receive(input, _sendHead, byte_read_sessionId, SESSION_ID_LENGTH - byte_read_sessionId);
		} while(byte_read_sessionId < SESSION_ID_LENGTH);
		// The session id is read into the first two bytes of _sendHead, which are reused as
		// scratch space.
		_sessionId = (short)(_sendHead[0] <<8 | _sendHead[1]);
	}
	
	protected virtual int SendMessageLength {
		get {
			// Total frame length including head and session: a 10-byte body gives 10 + 6 + 2 = 18.
			return BuffIndex + SendHeadLength + SESSION_ID_LENGTH;
		}
	}
	
	protected virtual int ReceiveBodyLength {
		get {
			// The received length covers the whole frame, so a length of 30 leaves 30 - 8 - 2 = 20
			// body bytes.
			return _receiveMessageLength - ReceiveHeadLength - SESSION_ID_LENGTH;
		}
	}
	
	protected int ReceiveMessageLength {
		set {
			_receiveMessageLength = value;
		}
	}	
	
	public short SessionId {
		get {
			return _sessionId;
		}
	}
	
	public override void Init(short cmdId) {
		base.Init(cmdId);
		_sessionId = NetworkConfig.SessionId;
	}
	
	protected void setHead (short sessionId)
	{
		_sendHead[0] = 0x24;//fixTcpMessageHead >> 8;
		_sendHead[1] = 0x25;//fixTcpMessageHead & 0xff;
		// Only the low 16 bits of the length are written: 18 becomes 0x00, 0x12.
		_sendHead[2] = (byte)((SendMessageLength & 0xFF00) >> 8);
		_sendHead[3] = (byte)(SendMessageLength & 0xFF);
		_sendHead[4] = (byte)((commandId & 0xFF00) >> 8);
		_sendHead[5] = (byte)(commandId & 0xFF);
	}

    public void encode(Socket output) {
        try {
            setHead(_sessionId);
			EncodeSessionId();
			
			List<byte> data = new List<byte>();
			data.AddRange(_sendHead);
			data.AddRange(_sendSession);
			data.AddRange(Buffer);
			// Only SendMessageLength bytes go out, so Buffer contributes just its first BuffIndex
			// bytes.
			output.Send(data.ToArray(), 0, SendMessageLength, SocketFlags.None);
        }catch (System.Exception exception) {
			Debug.LogError(exception.ToString());
            throw exception;
        }
    }
    
    public bool decode(Socket input) {
		try {
			int byte_read_head = 0;
			do {
				byte_read_head += Receive(input, _reciveHead, byte_read_head, _reciveHead.Length - byte_read_head);
			} while(byte_read_head < _reciveHead.Length);
			
			short _fixTcpMessageHead = (short)(_reciveHead[0] << 8 | _reciveHead[1]);
			// 32-bit big-endian length: bytes 00 00 00 1E give 30.
			ReceiveMessageLength = ( _reciveHead[2] << 24 | _reciveHead[3] << 16 | _reciveHead[4] << 8 | _reciveHead[5]);
			_commandId = ( short)(_reciveHead[6] << 8 | _reciveHead[7]);
			DecodeSessionId(input);
			int _byte_read_message = 0;
			
			byte[] bodyBuffer = getBodyBuffer(ReceiveBodyLength);
			
			do {
				// A zero body length runs the loop once with size 0 and ends it. A length under 10
				// gives a negative size, which Socket.Receive rejects, so decode returns false.
				_byte_read_message += Receive(input, bodyBuffer, _byte_read_message, ReceiveBodyLength - _byte_read_message);
			} while(_byte_read_message < ReceiveBodyLength);
			SetBuffer(bodyBuffer);
			return true;
		} catch(System.Exception e) {
			Debug.LogError(e.ToString());
            return false;
		}
	}
	
	// Reads what has come, up to size bytes; a peer that closed the connection ends the message.
	private static int Receive(Socket input, byte[] buffer, int offset, int size) {
		int read = input.Receive(buffer, offset, size, SocketFlags.None);
		if(read == 0 && size > 0) {
			throw new System.IO.EndOfStreamException("The connection closed inside a message");
		}
		return read;
	}
	
	protected byte[] getBodyBuffer(int size) {
		// The buffer grows only when too small and is zeroed in full on every call, so a reused
		// pooled message keeps no stale bytes.
		if(_bodyBuffer.Length < size) {
			_bodyBuffer = new byte[size];
		}
		System.Array.Clear(_bodyBuffer, 0, _bodyBuffer.Length);
		
		return _bodyBuffer;
	}
}
