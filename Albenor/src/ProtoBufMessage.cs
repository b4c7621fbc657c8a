/*
 * Message whose body is a protobuf-net payload held as a byte array: SetData serializes an object
 * into it and GetData reads one back.
 */
using UnityEngine;
using System.IO;
using ProtoBuf;

public class ProtoBufMessage : MessageBase {

	protected byte[] _bodyBuffer = new byte[NetworkConfig.MessageBodySize];

	public ProtoBufMessage ()
	{
	}

	public override void InitAsSendMessage ()
	{
	}

	public override void SetBuffer (byte[] data)
	{
		_bodyBuffer = data;
	}

	protected override void InternalPOInit ()
	{
	}

	protected override void InternalPOReset ()
	{
		// After a reset the body is null, so GetData needs SetData or SetBuffer first, or the
		// MemoryStream constructor throws.
		if (_bodyBuffer != null) {
			_bodyBuffer = null;
		}
	}
	
	public void SetData<T> (T data)
	{
		using (MemoryStream stream = new MemoryStream()) {
			Serializer.Serialize<T> (stream, data);
			_bodyBuffer = stream.ToArray ();
		}
	}
	
	public T GetData<T> ()
	{
		using (MemoryStream stream = new MemoryStream(_bodyBuffer)) {
			return Serializer.Deserialize<T> (stream);
		}
	}

}
