/*
 * Converts between a hex text and the byte buffer of a CustomBufMessage. SetBuffer(string) reads
 * two characters per byte, with the high digit first, and passes the bytes to the base SetBuffer.
 * ToHexString writes the bytes back out as uppercase hex.
 */
using UnityEngine;
using System.Collections.Generic;
using System;      //Exception
using System.Text;



public class HexStrMessage : CustomBufMessage
{
    public HexStrMessage()
    {
    }

    public void SetBuffer(String hexStr)
    {
        List<byte> bytList = new List<byte>();
        int index = 0;

        // Each pass reads two characters, so a string with an odd length reads past its end and
        // throws IndexOutOfRangeException. Example: "4A" gives 4 shifted left by 4, which is 64,
        // plus 10, which is 74.
        while (index < hexStr.Length)
        {
            int c = HexCharToInt(hexStr[index++]);
            c <<= 4;
            c += HexCharToInt(hexStr[index++]);
            bytList.Add((byte)c);
        }

        SetBuffer(bytList.ToArray());
    }

    int HexCharToInt(char hexChar)
    {
        int c;
        if (hexChar >= '0' && hexChar <= '9')
        {
            c = hexChar - '0';
        }
        else if (hexChar >= 'A' && hexChar <= 'F')
        {
            c = hexChar - 'A' + 10;
        }
        else
        {
            // Covers 'a' to 'f', which give 10 to 15.
            c = hexChar - 'a' + 10;
        }

        return c;
    }

    public string ToHexString()
    {
        StringBuilder builder = new StringBuilder();
        // Only the first BuffIndex bytes are written, each as two digits; for example, byte 10
        // becomes "0A".
        for (int i = 0; i < BuffIndex; i++)
        {
            builder.Append(Buffer[i].ToString("X2"));
        }
        return builder.ToString();
    }
}
