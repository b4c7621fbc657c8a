/*
 * Sends the message buffer as an asynchronous HTTP POST to the URL set by OverrideUrl and replaces
 * the buffer with the response bytes. Send starts the request-stream step. Its callback writes the
 * command id and the buffer contents, then starts the response step, whose callback stores the
 * body and sets Done. Each step has a one-shot timed wait: 15 seconds for the stream and 5 for the
 * response. If the wait runs out, it aborts the request and records a WebException. Failures show
 * up through Error, which the owning network polls; only synchronous failures in Send are
 * rethrown.
 */
using System;
using System.Net;
using System.Threading;
using System.IO;
using System.Collections.Generic;
using System.Text;
using UnityEngine;


/// <summary>
/// http message for http network
/// </summary>
public class HttpMessage : CustomBufMessage
{
    private HttpWebRequest hwreq;
    private HttpWebResponse hwresp;

    private Exception _httpEx;


    private string _wwwUrl;
    private bool _done;

    public HttpMessage() { }

    public bool Done
    {
        get
        {
            return _done;
        }
    }

    public bool Error
    {
        get
        {
            // True once any callback or the timeout has recorded an exception, even when Done is
            // also set.
            return _httpEx != null;
        }
    }

    public string ErrorInfo
    {
        get
        {
            if (_httpEx != null) { return _httpEx.ToString(); }
            return null;
        }
    }

    public override void InitAsSendMessage()
    {
        base.InitAsSendMessage();
    }

    protected override void InternalPOReset()
    {
        base.InternalPOReset();
        // Cleared on reset so that a pooled message being reused does not report the previous
        // request's outcome.
        _done = false;
        _httpEx = null;
    }

    public void OverrideUrl(string url)
    {
        if (url == null)
        {
            // A null URL is rejected here rather than surfacing later inside Send.
            throw new ArgumentNullException("url");
        }
        _wwwUrl = url;
    }

    public void Send()
    {
        // Clearing both flags lets a resent message start from a fresh state.
        _httpEx = null;
        _done = false;

        try
        {

            hwreq = WebRequest.Create(_wwwUrl) as HttpWebRequest;
            hwreq.Method = "POST";
            hwreq.ContentType = "application/octet-stream";
            IAsyncResult ir = hwreq.BeginGetRequestStream(new AsyncCallback(GetRequestStreamCallback), hwreq);
            // The last argument true makes the wait fire once: either when the stream step
            // completes (timedOut false) or after 15000 ms.
            ThreadPool.RegisterWaitForSingleObject(ir.AsyncWaitHandle, new WaitOrTimerCallback(TimeoutCallback), hwreq, 15000, true);

        }
        catch (Exception e)
        {
            Debug.LogError(e.ToString());
            throw e;
        }
    }

    private void GetRequestStreamCallback(IAsyncResult asynchronousResult)
    {
        try
        {
            HttpWebRequest request = (HttpWebRequest)asynchronousResult.AsyncState;
            using (Stream postStream = request.EndGetRequestStream(asynchronousResult))
            {
                List<byte> totalSendBytes = new List<byte>();

                // Only the first BuffIndex bytes are sent, meaning what has been written so far,
                // not the buffer's whole capacity.
                byte[] realBuf = new byte[BuffIndex];
                Array.ConstrainedCopy(Buffer, 0, realBuf, 0, BuffIndex);

                // The command id is written big-endian ahead of the body: 0x0102 becomes the bytes
                // 0x01 and 0x02.
                totalSendBytes.Add((byte)((commandId & 0xFF00) >> 8));
                totalSendBytes.Add((byte)((commandId & 0X00FF)));
                totalSendBytes.AddRange(realBuf);

                postStream.Write(totalSendBytes.ToArray(), 0, totalSendBytes.Count);
                postStream.Close();
            }

            IAsyncResult r = hwreq.BeginGetResponse(new AsyncCallback(ResponseCallback), hwreq);
            ThreadPool.RegisterWaitForSingleObject(r.AsyncWaitHandle, new WaitOrTimerCallback(TimeoutCallback), hwreq, 5000, true);
        }
        catch (Exception e)
        {
            Debug.LogError(e.ToString());
            _httpEx = e;
        }
    }

    private void ResponseCallback(IAsyncResult ar)
    {
        Debug.LogWarning("Http Message ResponseCallback");
        try
        {
            HttpWebRequest request = (HttpWebRequest)ar.AsyncState;
            using (HttpWebResponse response = request.EndGetResponse(ar) as HttpWebResponse)
            using (Stream streamResponse = response.GetResponseStream())
            {
                MemoryStream responseContent = new MemoryStream();
                streamResponse.CopyTo(responseContent);

                // The response body becomes the message's buffer, which listeners read when the
                // network hands the message on.
                SetBuffer(responseContent.ToArray());
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e.ToString());
            _httpEx = e;
        }
        // Done is set even after a failure; Error tells the two cases apart.
        _done = true;
    }

    private void TimeoutCallback(object state, bool timedOut)
    {
        Debug.Log("TimeoutCallback[" + timedOut + "]");

        // timedOut is false when the operation finished first, and in that case nothing is done.
        if (timedOut)
        {
            //has been time out 
            HttpWebRequest request = state as HttpWebRequest;
            if (request != null)
            {
                //停止进程，抛出web异常
                request.Abort();
            }
            // Abort makes the pending End call throw in its callback, which may then overwrite
            // this exception with its own.
            _httpEx = new WebException("Http Time Out");
        }
    }

    /// <summary>
    /// Only drops references; it neither closes nor aborts anything.
    /// </summary>
    public void Dispose()
    {
        if (_httpEx != null)
        {
            _httpEx = null;
        }

        if (hwresp != null)
        {
            hwresp = null;
        }
        if (hwreq != null)
        {
            hwreq = null;
        }
    }
}
