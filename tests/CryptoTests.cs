/*
 * Checks the MD5 helpers against each other and against a fixed expected string for empty input.
 * Also checks RSA encryption under the key built into RSAAlgorithm1, and the conversion of Base64
 * Java-style RSA keys into the .NET XML key format, comparing each XML element with parameters
 * exported from a newly made key.
 */
using System;
using System.Security.Cryptography;
using System.Xml;
using Xunit;

public class CryptoTests
{
    [Fact]
    public void TheMD5ClassesAgree()
    {
        Assert.Equal("D4-1D-8C-D9-8F-00-B2-04-E9-80-09-98-EC-F8-42-7E", DotNetMD5.GetMD5String(""));
        // Empty, ASCII and non-ASCII inputs make the helpers agree on text encoding as well as on
        // the digest.
        foreach (string input in new string[] { "", "albenor", "\u9f99\u4e4b\u5f71" })
        {
            Assert.Equal(DotNetMD5.GetMD5String(input), BouncyCastleMD5.GetMD5String(input));
            Assert.Equal(DotNetMD5.GetMD5Lower(input), BouncyCastleMD5.GetMD5Lower(input));
            Assert.Equal(DotNetMD5.GetMD5Lower(input), MD5Algorithm.GetMD5LowerString(input));
        }
        Assert.Throws<ArgumentNullException>(delegate { BouncyCastleMD5.GetMD5String(null); });
    }

    [Fact]
    public void EncryptGivesABase64BlockUnderTheBuiltInKey()
    {
        string first = RSAAlgorithm1.Encrypt("albenor");
        string second = RSAAlgorithm1.Encrypt("albenor");

        // One block of the 1024-bit key; the random padding makes each one differ.
        Assert.Equal(128, Convert.FromBase64String(first).Length);
        Assert.NotEqual(first, second);
        // A 118-character input is expected to throw, so one block's limit lies below that length.
        Assert.ThrowsAny<Exception>(delegate { RSAAlgorithm1.Encrypt(new string('a', 118)); });
    }

    [Fact]
    public void JavaKeysTurnIntoDotNetXml()
    {
        using (RSA rsa = RSA.Create(1024))
        {
            RSAParameters key = rsa.ExportParameters(true);
            XmlDocument publicXml = new XmlDocument();
            publicXml.LoadXml(RSAAlgorithm1.RSAPublicKeyJava2DotNet(Convert.ToBase64String(rsa.ExportSubjectPublicKeyInfo())));
            XmlDocument privateXml = new XmlDocument();
            privateXml.LoadXml(RSAAlgorithm1.RSAPrivateKeyJava2DotNet(Convert.ToBase64String(rsa.ExportPkcs8PrivateKey())));

            // The public key XML holds only Modulus and Exponent.
            Assert.Equal(2, publicXml.DocumentElement.ChildNodes.Count);
            AssertValue(key.Modulus, publicXml, "Modulus");
            AssertValue(key.Exponent, publicXml, "Exponent");
            AssertValue(key.Modulus, privateXml, "Modulus");
            AssertValue(key.Exponent, privateXml, "Exponent");
            AssertValue(key.P, privateXml, "P");
            AssertValue(key.Q, privateXml, "Q");
            AssertValue(key.DP, privateXml, "DP");
            AssertValue(key.DQ, privateXml, "DQ");
            AssertValue(key.InverseQ, privateXml, "InverseQ");
            AssertValue(key.D, privateXml, "D");
        }
    }

    /// <summary>
    /// The XML holds the value's bytes without leading zeros.
    /// </summary>
    private static void AssertValue(byte[] expected, XmlDocument xml, string name)
    {
        int start = 0;
        // Leading zero bytes are dropped before comparing; for instance, a 129-byte value whose
        // first byte is 0 is compared as its last 128 bytes.
        while (expected[start] == 0)
        {
            start++;
        }
        Assert.Equal(Convert.ToBase64String(expected, start, expected.Length - start), xml.DocumentElement[name].InnerText);
    }
}
