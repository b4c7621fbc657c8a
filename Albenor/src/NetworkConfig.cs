using System;
using System.Collections.Generic;
using UnityEngine;
using System.Security.Cryptography;

public class NetworkConfig
{

    // if echo message has been received longer than this, show alert dialog
    public const float ECHO_SHOW_ALERT_TIME = 0.2f;
    // if echo message has not been received within this time, try to reconnect
    public const float ECHO_TIME_OUT = 60;


    /// <summary>
    /// don't encryption this message ,send back rightnow if received until use.
    /// </summary>
    public static readonly List<int> IgnoreEcryptionMessages = new List<int>();

    /// <summary>
    /// Message Body Size
    /// maybe need to config
    /// </summary>
    public static readonly int MessageBodySize = 9216;

    /// <summary>
    /// a convenient way to get a network implement
    /// </summary>
    /// <param name="networkType"></param>
    /// <returns></returns>
    public static AbstractNetwork GetNetwork(NetworkType networkType)
    {
        switch (networkType)
        {
            case NetworkType.TcpMessage:
                return new TcpNetwork();
            case NetworkType.WWWMessage:
                return new WWWNetwork();
            case NetworkType.HttpMessage:
                return new HttpNetwork();
            case NetworkType.OfflineMessage:
                return new OfflineNetwork();
            case NetworkType.SimpleWWW:
                return new SimpleWWWNetwork();
            case NetworkType.ProtoBuffTcp:
                return new ProtoBufTcpNetwork();
            default:
                UnityEngine.Debug.LogError("Unknown Message type[" + networkType + "]");
                return null;
        }
    }

    private static short _sessionId = 0;
    public static short SessionId
    {
        get
        {
            if (_sessionId == 0)
            {
                _sessionId = (short)UnityEngine.Random.Range(0, 32767);
            }

            if ((_sessionId + 1) > 32767)
            {
                _sessionId = 1;
            }

            _sessionId = (short)((_sessionId + 1) % 32767);

            return _sessionId;
        }
    }
}
