using System;
using System.Text;
using Org.BouncyCastle.Crypto.Digests;



public class BouncyCastleMD5
{
    public static string GetMD5String(string input)
    {
        if (input == null)
        {
            throw new System.ArgumentNullException("input");
        }

        // Convert the input string to a byte array and compute the hash.
        byte[] data = System.Text.Encoding.UTF8.GetBytes(input);
        // Create a new MD5 digest object
        MD5Digest md5 = new MD5Digest();

        /* Add the data to be hashed */
        md5.BlockUpdate(data, 0, data.Length);

        // Create a buffer and do the hash calculations
        byte[] hashBytes = new byte[md5.GetDigestSize()];
        md5.DoFinal(hashBytes, 0);

        // Return the hexadecimal string.
        string result = BitConverter.ToString(hashBytes);
        return result;
    }
    public static string GetMD5Lower(string input)
    {
        // Only lowercases the text; the hyphens stay.
        return GetMD5String(input).ToLower();
    }
}
