/*
 * Encodes and decodes a message body in place: writes append at BuffIndex and grow the buffer as
 * needed, while reads advance BuffIndex over the array handed in by SetBuffer. InitAsSendMessage
 * and SetBuffer both rewind the index. A pool reset clears the command id and the index but keeps
 * the buffer, so a reused message overwrites the old bytes.
 */
using System;
using System.Text;

/// <summary>
/// A message over a byte buffer that grows as it is written: ints are four bytes, high byte first,
/// and a UTF string is its two-byte length, then its UTF-8 bytes. BuffIndex counts the bytes
/// written, or after SetBuffer the bytes read.
/// </summary>
public class CustomBufMessage : MessageBase
{
    private byte[] _buffer;
    private int _buffIndex;

    public byte[] Buffer
    {
        get
        {
            return _buffer;
        }
    }

    public int BuffIndex
    {
        get
        {
            return _buffIndex;
        }
    }

    public override void InitAsSendMessage()
    {
        _buffer = new byte[NetworkConfig.MessageBodySize];
        _buffIndex = 0;
    }

    public override void SetBuffer(byte[] data)
    {
        _buffer = data;
        _buffIndex = 0;
    }

    protected override void InternalPOInit()
    {
    }

    protected override void InternalPOReset()
    {
        _commandId = 0;
        _buffIndex = 0;
    }

    public int readInt()
    {
        // Big-endian: bytes 00 00 01 2C give 300. The first byte shifted by 24 carries the sign,
        // so FF FF FF FF reads as -1.
        int value = (_buffer[_buffIndex] << 24) | (_buffer[_buffIndex + 1] << 16) | (_buffer[_buffIndex + 2] << 8) | _buffer[_buffIndex + 3];
        _buffIndex += 4;
        return value;
    }

    public string readUTF()
    {
        // An unsigned two-byte length from 0 to 65535; the index then skips both the length and
        // the text.
        int length = (_buffer[_buffIndex] << 8) | _buffer[_buffIndex + 1];
        string value = Encoding.UTF8.GetString(_buffer, _buffIndex + 2, length);
        _buffIndex += 2 + length;
        return value;
    }

    public void writeInt(int value)
    {
        EnsureSpace(4);
        _buffer[_buffIndex++] = (byte)(value >> 24);
        _buffer[_buffIndex++] = (byte)(value >> 16);
        _buffer[_buffIndex++] = (byte)(value >> 8);
        _buffer[_buffIndex++] = (byte)value;
    }

    public void writeUTF(string value)
    {
        byte[] data = Encoding.UTF8.GetBytes(value);
        // The length field has only two bytes, so longer text could not be read back.
        if (data.Length > 0xFFFF)
        {
            throw new ArgumentException("UTF string longer than 65535 bytes");
        }
        EnsureSpace(2 + data.Length);
        _buffer[_buffIndex++] = (byte)(data.Length >> 8);
        _buffer[_buffIndex++] = (byte)data.Length;
        Array.Copy(data, 0, _buffer, _buffIndex, data.Length);
        _buffIndex += data.Length;
    }

    private void EnsureSpace(int count)
    {
        if (_buffer == null)
        {
            // A buffer that was never set gets at least the configured body size.
            _buffer = new byte[Math.Max(count, NetworkConfig.MessageBodySize)];
        }
        else if (_buffIndex + count > _buffer.Length)
        {
            // Doubling keeps repeated writes cheap, and the second bound covers one large write.
            // With 16 bytes used of 32, a 100-byte string needs 118, which beats 64.
            Array.Resize(ref _buffer, Math.Max(_buffer.Length * 2, _buffIndex + count));
        }
    }
}
