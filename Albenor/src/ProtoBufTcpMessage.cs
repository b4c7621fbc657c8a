/*
 * Frames a protobuf body for a TCP socket and reads framed messages back, blocking until each one
 * is complete. A frame is a big-endian length header, a two-byte command id and the body. The
 * length counts the whole frame, header included. The header is either 2 bytes or 6 bytes; the
 * 6-byte form is two zero bytes followed by a 32-bit length. Decoding reads 2 bytes, treats zero
 * as the marker for the 4-byte length, then reads the command id and the payload, which it stores
 * with SetBuffer. encode rethrows errors; decode logs them and returns false.
 */
using System;
using System.IO;
using System.Net.Sockets;
using UnityEngine;
using System.Security.Cryptography;

public class ProtoBufTcpMessage : ProtoBufMessage, ITcpMessage
{
    private byte[] _toSend;

    private const int MSG_CMD_LENGTH = 2;

    private const byte ReceiveHeadLength = 2;
    private const byte ReceiveHeadExtraLength = 4;

    public ProtoBufTcpMessage() { }

    public override void Init(short cmdId)
    {
        base.Init(cmdId);
    }

    public void encode(Socket output)
    {
        try
        {
            InitToSend();
            WriteHead();
            WriteBody();

            output.Send(_toSend, 0, _toSend.Length, SocketFlags.None);
        }
        catch (Exception e)
        {
            Debug.LogError(e.ToString());
            throw e;
        }
    }
    public bool decode(Socket input)
    {
        try
        {
            DecodeBody(input, DecodeLength(input));
            return true;
        }
        catch (Exception e)
        {
            Debug.LogError(e.ToString());
            // Any error, including a closed connection, is reported to the caller only as false.
            return false;
        }
    }

    protected override void InternalPOInit()
    {
        base.InternalPOInit();
    }

    //释放
    protected override void InternalPOReset()
    {
        base.InternalPOReset();

        // Dropped on reset so that a pooled message does not keep its last frame.
        if (_toSend != null)
        {
            _toSend = null;
        }
    }

    #region 发送
    private void InitToSend()
    {
        // Allocates exactly one frame: header plus command id plus body.
        _toSend = new byte[HeadLength + BodyLength];
    }
    private int HeadLength
    {
        get
        {
            // Two header bytes only when the command-plus-body length exceeds 0x7FFF and the frame
            // still fits in 16 bits. A length of 40000 gives a 2-byte header and a frame of 40002.
            // A length of 100 gives a 6-byte header and a frame of 106.
            if (BodyLength > 0x7FFF && 2 + BodyLength <= 0xFFFF)
            {
                return 2;
            }
            else
            {
                return 6;
            }
        }
    }
    private void WriteHead()
    {
        if (HeadLength == 2)
        {
            _toSend[0] = (byte)((_toSend.Length & 0xFF00) >> 8);
            _toSend[1] = (byte)((_toSend.Length & 0x00FF));
        }
        else
        {
            // The two leading zero bytes are what DecodeLength reads as the marker for the 4-byte
            // length.
            _toSend[0] = 0;
            _toSend[1] = 0;
            _toSend[2] = (byte)((_toSend.Length & (Int64)0xFF000000) >> 24);
            _toSend[3] = (byte)((_toSend.Length & 0x00FF0000) >> 16);
            _toSend[4] = (byte)((_toSend.Length & 0x0000FF00) >> 8);
            _toSend[5] = (byte)((_toSend.Length & 0x000000FF));
        }
    }
    private int BodyLength
    {
        get
        {
            return ( MSG_CMD_LENGTH + _bodyBuffer.Length);
        }
    }

    private void WriteBody()
    {
        // The command id goes right after the header, big-endian, with the body after it.
        _toSend[HeadLength] = (byte)((commandId & 0xFF00) >> 8);
        _toSend[HeadLength + 1] = (byte)((commandId & 0X00FF));
        _bodyBuffer.CopyTo(_toSend, HeadLength + MSG_CMD_LENGTH);
    }
    #endregion

    #region 接受
    private int DecodeLength(Socket input)
    {
        byte[] lenBuf = new byte[ReceiveHeadLength];
        int recv = 0;
        do
        {
            // Loops because a socket read may return fewer bytes than asked for.
            recv += Receive(input, lenBuf, recv, lenBuf.Length - recv);
        }
        while (recv < ReceiveHeadLength);

        // A value of 40002 yields 40000 bytes of command id plus payload.
        UInt16 msgLenth = (UInt16)((lenBuf[0] << 8) | (lenBuf[1]));

        if (msgLenth == 0)
        {
            byte[] lenBufExtar = new byte[ReceiveHeadExtraLength];
            recv = 0;
            do
            {
                try
                {
                    recv += Receive(input, lenBufExtar, recv, ReceiveHeadExtraLength - recv);
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                    throw;
                }
            }
            while (recv < ReceiveHeadExtraLength);


            int msgLenthExtar = (lenBufExtar[0] << 24) | (lenBufExtar[1] << 16) | (lenBufExtar[2] << 8) | lenBufExtar[3];
            // Subtracts all six header bytes: a frame of 106 leaves 100.
            return (msgLenthExtar - ReceiveHeadLength - ReceiveHeadExtraLength);
        }


        return msgLenth - ReceiveHeadLength;
    }

    private void DecodeBody(Socket input, int bodyLenghth)
    {
        byte[] cmdBuf = new byte[MSG_CMD_LENGTH];
        int recv = 0;
        do
        {
            recv += Receive(input, cmdBuf, recv, cmdBuf.Length - recv);
        }
        while (recv < MSG_CMD_LENGTH);
        commandId = (Int16)((cmdBuf[0] << 8) | (cmdBuf[1]));


        // A header that claims fewer than two bytes after itself gives a negative payload length
        // and is rejected.
        int length = bodyLenghth - MSG_CMD_LENGTH;

        if (length < 0)
        {
            throw new InvalidOperationException("Invalid message length: " + bodyLenghth);
        }

        byte[] buf;
        if (length > 0)
        {
            using (MemoryStream body = new MemoryStream())
            {
                // Chunks are capped at 8192 bytes, so a large claimed length does not allocate its
                // whole size before data arrives.
                byte[] chunk = new byte[Math.Min(length, 8192)];
                recv = 0;
                do
                {
                    int read = Receive(input, chunk, 0, Math.Min(chunk.Length, length - recv));
                    body.Write(chunk, 0, read);
                    recv += read;
                }
                while (recv < length);
                buf = body.ToArray();
            }
        }
        else
        {
            buf = new byte[0];
        }

        SetBuffer(buf);
    }

    // Reads what has come, up to size bytes; a peer that closed the connection ends the message.
    private static int Receive(Socket input, byte[] buffer, int offset, int size)
    {
        // A return of 0 means the peer closed the connection; throwing keeps the read loops from
        // spinning forever.
        int read = input.Receive(buffer, offset, size, SocketFlags.None);
        if (read == 0)
        {
            throw new EndOfStreamException("The connection closed inside a message");
        }
        return read;
    }
    #endregion
}
