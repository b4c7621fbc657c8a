/*
 * Reads TCP frames on a background thread of highest priority and adds each decoded message to a
 * shared list under its lock. Startup starts the thread. Reading begins only once SetNetwork has
 * supplied the socket and list and GetMessage the message factory. Stop clears the flags; the
 * thread ends at its next check and drops its references.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

public class ThreadMessageReceiver : MonoBehaviour, ITcpMessageReceiver
{
    private List<MessageBase> mReceiveList;
    private Socket _socket;
    private Thread _receiveThread;
    private MessageFactoryDele mGetMessage;

    private bool mReceiveActive;
    private bool _receiveThreadRunning = false;


    public void Startup()
    {
        _receiveThread = new Thread(new ThreadStart(ReceiveThread));
        _receiveThread.Name = "TCP Receive Thread";
        _receiveThread.IsBackground = true;
        _receiveThread.Priority = System.Threading.ThreadPriority.Highest;
        _receiveThreadRunning = true;
        _receiveThread.Start();
    }

    #region ITcpReceive implementation

    public void SetNetwork(Socket socket, List<MessageBase> receiveList)
    {
        mReceiveList = receiveList;
        _socket = socket;
        mReceiveActive = true;
        Debug.Log("Message Receive Start");
    }

    public MessageFactoryDele GetMessage
    {
        get
        {
            return mGetMessage;
        }
        set
        {
            mGetMessage = value;
        }
    }

    public void Stop()
    {
        mReceiveActive = false;
        _receiveThreadRunning = false;
    }
    #endregion

    private void ReceiveThread()
    {
        Debug.Log(string.Format("[Thread Start]{0}", AppDomain.GetCurrentThreadId()));

        while (_receiveThreadRunning)
        {
            try
            {
                if (mReceiveActive && _socket != null && _socket.Connected && _socket.Available > 0)
                {
                    MessageBase msg = GetMessage();
                    ITcpMessage tcpMsg = msg as ITcpMessage;
                    // A message that is not an ITcpMessage is added unread; a failed decode skips
                    // the add.
                    if (tcpMsg != null && !tcpMsg.decode(_socket))
                    {
                        continue;
                    }
                    // Locked because the list is filled from this thread, not from Unity's main
                    // thread.
                    lock (mReceiveList)
                    {
                        mReceiveList.Add(msg);
                    }
                }
                else
                {
                    continue;
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
            }
        }

        // Cleared here on the thread itself, after the loop, so nothing inside the loop sees them
        // null.
        mReceiveList = null;
        _socket = null;

        Debug.Log("[Thread Stop]");
    }

}
