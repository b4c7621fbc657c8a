/*
 * Runs AsyncHttpClient against a local HttpListener that checks an MD5 sign over each posted form.
 * The client posts to /service/{id}/{first number}/{second number} on the first reachable host.
 * The server recomputes the sign from the decoded form text before "&sign=" plus the key and
 * answers JSON, or sends the refusal body with status 403. Each test pumps frames with
 * Host.RunUntil until the results finish. The cases cover failover, decoding of a refusal, text
 * that needs escaping, chunked replies, concurrent large posts and a non-JSON error page.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;
using Albenor;
using Albenor.Commons.Bundles;
using Xunit;

public class HttpClientTests
{
    /// <summary>
    /// Field names match the JSON keys the server writes, so the reply decodes into them.
    /// </summary>
    [Serializable]
    public class Reply
    {
        public int code;
        public string name;
        public int level;
    }

    /// <summary>
    /// A service on 127.0.0.1 that checks the sign of each form with its key and answers JSON:
    /// code 0 with the name and level it was sent, or code 1 with status 403 when the sign is wrong.
    /// The sign covers the decoded form; a chunked server sends its answers without a length.
    /// The refusal may be set to another body.
    /// </summary>
    private sealed class SignServer
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly string _key;
        /// <summary>
        /// Filled on the listener thread and read by the test only after the posts are done.
        /// </summary>
        public readonly List<string> paths = new List<string>();
        public readonly string host;
        /// <summary>
        /// Holds the Accept-Language header of the last request.
        /// </summary>
        public string language;
        public bool chunked;
        /// <summary>
        /// Body sent with status 403 when the sign does not match.
        /// </summary>
        public string refusal = "{\"code\":1}";

        public SignServer(string key)
        {
            _key = key;
            host = "127.0.0.1:" + Host.FreePort();
            _listener.Prefixes.Add("http://" + host + "/");
            _listener.Start();
            // A background thread, so a listener still blocked here does not keep the process
            // alive.
            new Thread(Serve) { IsBackground = true }.Start();
        }

        /// <summary>
        /// A host where nothing listens, so connections to it are refused.
        /// </summary>
        public static string RefusingHost()
        {
            // No listener is started on this port, so connecting to it is refused.
            return "127.0.0.1:" + Host.FreePort();
        }

        private void Serve()
        {
            try
            {
                while (true)
                {
                    // Blocks until a request arrives; Stop makes it throw HttpListenerException,
                    // which ends the loop.
                    HttpListenerContext context = _listener.GetContext();
                    paths.Add(context.Request.Url.AbsolutePath);
                    language = context.Request.Headers["Accept-Language"];
                    string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                    Dictionary<string, string> form = new Dictionary<string, string>();
                    foreach (string pair in body.Split('&'))
                    {
                        int eq = pair.IndexOf('=');
                        // Splits each pair at its first '=' and URL-decodes the value.
                        form[pair.Substring(0, eq)] = WebUtility.UrlDecode(pair.Substring(eq + 1));
                    }
                    // For a body "data=x%2By&sign=..." with key "secret", the signed text is
                    // "data=x+y&key=secret", so the sign covers decoded values.
                    string signed = WebUtility.UrlDecode(body.Substring(0, body.IndexOf("&sign="))) + "&key=" + _key;
                    // The sign is compared as lowercase hex.
                    string sign = Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(signed))).ToLower();
                    string reply = refusal;
                    if (sign == form["sign"])
                    {
                        JsonElement data = JsonDocument.Parse(form["data"]).RootElement;
                        // Echoes the sent name and level so the test can check they arrived
                        // intact.
                        reply = "{\"code\":0,\"name\":\"" + data.GetProperty("name").GetString() + "\",\"level\":" + data.GetProperty("level").GetInt32() + "}";
                    }
                    else
                    {
                        context.Response.StatusCode = 403;
                    }
                    byte[] bytes = Encoding.UTF8.GetBytes(reply);
                    // When chunked, no Content-Length is set, so the client must read until the
                    // stream ends.
                    context.Response.SendChunked = chunked;
                    if (!chunked)
                    {
                        context.Response.ContentLength64 = bytes.Length;
                    }
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    context.Response.Close();
                }
            }
            catch (HttpListenerException)
            {
            }
        }

        public void Stop()
        {
            _listener.Stop();
        }
    }

    [Fact]
    public void PostSignsTheFormAndFailsOverToTheNextHost()
    {
        Host.Start();
        SignServer server = new SignServer("secret");
        try
        {
            // The first host refuses connections, so a successful reply shows the client moved on
            // to the second.
            AsyncHttpClient client = new AsyncHttpClient(new string[] { SignServer.RefusingHost(), server.host }, 7, 3, "secret");
            Dictionary<string, object> fields = new Dictionary<string, object>();
            fields["name"] = "albenor";
            fields["level"] = 5;
            int callbackThread = 0;
            IAsyncResult<Reply> result = client.Post<Reply>(1001, fields);
            result.OnCallback(delegate(IAsyncResult<Reply> r) { callbackThread = Thread.CurrentThread.ManagedThreadId; });
            Host.RunUntil(delegate { return callbackThread != 0; });

            // The callback runs on the thread that runs the frames.
            Assert.Equal(Thread.CurrentThread.ManagedThreadId, callbackThread);
            Assert.Null(result.Error);
            Assert.Equal(0, result.Result.code);
            Assert.Equal("albenor", result.Result.name);
            Assert.Equal(5, result.Result.level);
            // Only one request reached the live server, and the id 1001 and the numbers 7 and 3
            // form the path.
            Assert.Equal(new string[] { "/service/1001/7/3" }, server.paths.ToArray());
            // The client sends zh-cn as its Accept-Language.
            Assert.Equal("zh-cn", server.language);
        }
        finally
        {
            server.Stop();
        }
    }

    [Fact]
    public void ARefusedSignIsDecodedAndNoHostUpIsAnError()
    {
        Host.Start();
        SignServer server = new SignServer("secret");
        try
        {
            // Key "other" makes the sign wrong, so the server answers 403 with its refusal JSON;
            // the second client has no reachable host.
            IAsyncResult<Reply> refused = new AsyncHttpClient(new string[] { server.host }, 7, 3, "other").Post<Reply>(1002, null);
            IAsyncResult<Reply> down = new AsyncHttpClient(new string[] { SignServer.RefusingHost(), SignServer.RefusingHost() }, 7, 3, "secret").Post<Reply>(1002, null);
            Host.RunUntil(delegate { return refused.IsDone && down.IsDone; });

            // The error status carries a JSON answer, which is the result.
            Assert.Null(refused.Error);
            // The refusal body {"code":1} decodes into the result despite the 403 status.
            Assert.Equal(1, refused.Result.code);
            Assert.False(string.IsNullOrEmpty(down.Error));
            // With every host refused, the error is set and no result is produced.
            Assert.Null(down.Result);
        }
        finally
        {
            server.Stop();
        }
    }

    [Theory]
    [InlineData("a%2Bb", false)]
    [InlineData("albenor", true)]
    public void PostCarriesAnyTextAndReadsAReplyOfUnknownLength(string name, bool chunked)
    {
        Host.Start();
        SignServer server = new SignServer("secret");
        server.chunked = chunked;
        try
        {
            Dictionary<string, object> fields = new Dictionary<string, object>();
            fields["name"] = name;
            fields["level"] = 5;
            IAsyncResult<Reply> result = new AsyncHttpClient(new string[] { server.host }, 7, 3, "secret").Post<Reply>(1003, fields);
            Host.RunUntil(delegate { return result.IsDone; });

            Assert.Null(result.Error);
            Assert.Equal(0, result.Result.code);
            Assert.Equal(name, result.Result.name);
        }
        finally
        {
            server.Stop();
        }
    }

    [Fact]
    public void PostsRunningTogetherAreEachSignedRight()
    {
        Host.Start();
        SignServer server = new SignServer("secret");
        try
        {
            AsyncHttpClient client = new AsyncHttpClient(new string[] { server.host }, 7, 3, "secret");
            Dictionary<string, object> fields = new Dictionary<string, object>();
            // Three posts share one fields dictionary with a one-million-character name, so each
            // request is large and they overlap in time.
            fields["name"] = new string('n', 1000000);
            fields["level"] = 5;
            List<IAsyncResult<Reply>> results = new List<IAsyncResult<Reply>>();
            for (int i = 0; i < 3; i++)
            {
                results.Add(client.Post<Reply>(1004, fields));
            }
            Host.RunUntil(delegate { return results.TrueForAll(delegate(IAsyncResult<Reply> r) { return r.IsDone; }); });

            foreach (IAsyncResult<Reply> result in results)
            {
                Assert.Null(result.Error);
                Assert.Equal(0, result.Result.code);
            }
        }
        finally
        {
            server.Stop();
        }
    }

    [Fact]
    public void AnErrorPageThatIsNotJsonIsAnError()
    {
        Host.Start();
        SignServer server = new SignServer("secret");
        // A 403 whose body is not JSON must end as an error with no result.
        server.refusal = "<html>Forbidden</html>";
        try
        {
            IAsyncResult<Reply> result = new AsyncHttpClient(new string[] { server.host }, 7, 3, "other").Post<Reply>(1005, null);
            Host.RunUntil(delegate { return result.IsDone; });

            Assert.False(string.IsNullOrEmpty(result.Error));
            Assert.Null(result.Result);
        }
        finally
        {
            server.Stop();
        }
    }
}
