/*
 * Encrypts text with a built-in RSA public key using BouncyCastle and returns the result as
 * Base64. Keys given as Base64 DER can also be turned into .NET RSAKeyValue XML. Encrypt runs that
 * conversion through InitPublicKey and uses the cached XML only to check that a key is present.
 * RSAEncrypt then parses the Base64 key again for the actual encryption.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Crypto.Encodings;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Crypto.Engines;
using UnityEngine;
using Org.BouncyCastle.Crypto;

public class RSAAlgorithm1
{
    private static readonly string privateKey = string.Empty;

    public RSAAlgorithm1()
    {
    }

    static string netPublicKey = string.Empty;

    static string netPrivateKey = string.Empty;

    /// <summary>
    /// Converts once and caches the XML. A malformed key string makes the conversion throw, and the
    /// cache stays empty, so the next call retries.
    /// </summary>
    private static void InitPublicKey()
    {
        if (string.IsNullOrEmpty(netPublicKey))
        {
            if (string.IsNullOrEmpty(publicKey))
            {
                Debug.LogWarning("no publicKey provided!");
                return;
            }
            netPublicKey= RSAPublicKeyJava2DotNet(publicKey); 
            
        }
    }
    /// <summary>
    /// Follows the same lazy pattern as InitPublicKey for the private key. Without a key it logs a
    /// warning and leaves netPrivateKey empty.
    /// </summary>
    private static void InitPrivateKey()
    {
         if (string.IsNullOrEmpty(netPrivateKey))
         {
             if (string.IsNullOrEmpty(privateKey))
             {
                 Debug.LogWarning("no privateKey provided!");
                 return;
             }
             netPrivateKey = RSAPrivateKeyJava2DotNet(privateKey);
         }
    }

    public static string RSAPublicKeyJava2DotNet(string publicKey)
    {
        // PublicKeyFactory expects DER SubjectPublicKeyInfo. ToByteArrayUnsigned drops any sign
        // byte the BigInteger carries, giving the plain big-endian magnitudes the XML format uses.
        RsaKeyParameters publicKeyParam = (RsaKeyParameters)Org.BouncyCastle.Security.PublicKeyFactory.CreateKey(Convert.FromBase64String(publicKey));
        string xmlpublickey = string.Format("<RSAKeyValue><Modulus>{0}</Modulus><Exponent>{1}</Exponent></RSAKeyValue>", Convert.ToBase64String(publicKeyParam.Modulus.ToByteArrayUnsigned()),
            Convert.ToBase64String(publicKeyParam.Exponent.ToByteArrayUnsigned()));
        return xmlpublickey;
    }

 
    public static string RSAPrivateKeyJava2DotNet(string privateKey)
    {
        // Expects PKCS#8 holding CRT parameters, and any other key type fails the cast. In the
        // XML, Exponent takes the public exponent and D takes the private Exponent property.
        RsaPrivateCrtKeyParameters privateKeyParam = (RsaPrivateCrtKeyParameters)Org.BouncyCastle.Security.PrivateKeyFactory.CreateKey(Convert.FromBase64String(privateKey));
        return string.Format("<RSAKeyValue><Modulus>{0}</Modulus><Exponent>{1}</Exponent><P>{2}</P><Q>{3}</Q><DP>{4}</DP><DQ>{5}</DQ><InverseQ>{6}</InverseQ><D>{7}</D></RSAKeyValue>",
            Convert.ToBase64String(privateKeyParam.Modulus.ToByteArrayUnsigned()),
            Convert.ToBase64String(privateKeyParam.PublicExponent.ToByteArrayUnsigned()),
            Convert.ToBase64String(privateKeyParam.P.ToByteArrayUnsigned()),
            Convert.ToBase64String(privateKeyParam.Q.ToByteArrayUnsigned()),
            Convert.ToBase64String(privateKeyParam.DP.ToByteArrayUnsigned()),
            Convert.ToBase64String(privateKeyParam.DQ.ToByteArrayUnsigned()),
            Convert.ToBase64String(privateKeyParam.QInv.ToByteArrayUnsigned()),
            Convert.ToBase64String(privateKeyParam.Exponent.ToByteArrayUnsigned()));
    }
    



    static string publicKey = "MIGfMA0GCSqGSIb3DQEBAQUAA4GNADCBiQKBgQCRxWOV1HDkxZWGDORdQBUjMpEji3JFiMY4nWNPaHWrGGSrzIqgPGGzXMBVD87CWfoXaHiFOQjhW7YenGnQRKCFa8bmnCXE1kEUb23MEtxYynVg5Pr8/ecg10UsWzOyHIboB8a/A6niKZ1m84FfAybJkl1Qpjvm1dg9J/0GVXhz6QIDAQAB";
    public static string Encrypt(string toEncryptString)
    {
        InitPublicKey();
        if (string.IsNullOrEmpty(netPublicKey))
        {
            Debug.LogError("no netPublicKey ,can not encript");
            return toEncryptString;
        }

        byte[] toEncrypt = Encoding.UTF8.GetBytes(toEncryptString);
        byte[] encrypt = RSAEncrypt(toEncrypt);

        string ret = Convert.ToBase64String(encrypt);
        return ret;
    }

    public static byte[] RSAEncrypt(byte[] toEncrypt)
    {
        var param = (RsaKeyParameters)PublicKeyFactory.CreateKey(Convert.FromBase64String(publicKey));
        // Applies PKCS#1 v1.5 padding over raw RSA. ProcessBlock handles one block, so input
        // longer than the modulus length less 11 bytes is rejected rather than split.
        var eng = new Pkcs1Encoding(new RsaEngine());
        eng.Init(true, param);
        var ret = eng.ProcessBlock(toEncrypt, 0, toEncrypt.Length);
        return ret;
    }

}
