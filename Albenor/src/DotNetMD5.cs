/*
 * Hashes a string's UTF-8 bytes with MD5 through one lazily created provider. The result is in
 * BitConverter's format: sixteen upper-case hex pairs joined by dashes, 47 characters, which
 * GetMD5Lower only lowercases.
 */
using System.Security.Cryptography;
using System.Text;
using System;
using UnityEngine;

public class DotNetMD5
{
    static MD5 sMD5;
    public DotNetMD5()
    {

    }
    public static string GetMD5String(string input)
    {
        if (input == null)
        {
            // Thrown before Init, so a null input never creates the provider.
            throw new ArgumentNullException("input");
        }
        Init();
        byte[] encodeBytes = Encoding.UTF8.GetBytes(input);
        byte[] output = sMD5.ComputeHash(Encoding.UTF8.GetBytes(input));
        string retString = BitConverter.ToString(output);
        return retString;
    }

    public static string GetMD5Lower(string input)
    {
        return GetMD5String(input).ToLower();
    }

    private static void Init()
    {
        if (sMD5 == null)
            sMD5 = new MD5CryptoServiceProvider();
    }
}
