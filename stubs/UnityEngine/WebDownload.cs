// Stand-in for the Unity engine's downloader behind WWW and UnityWebRequest: fetches a file:// or
// http(s):// URL in the background (or posts data to it), counts the bytes as they come, and with
// a version hash keeps the bytes in the Caching folder and serves them from there next time.
using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    internal sealed class WebDownload
    {
        private static readonly HttpClient _client = new HttpClient();

        private readonly string _url;
        private readonly byte[] _postData;
        private readonly Task<byte[]> _task;
        private long _received;
        private long _length = -1;

        /// <summary>
        /// With a hash the download goes through the cache.
        /// </summary>
        public WebDownload(string url, Hash128? hash) : this(url, hash, null)
        {
        }

        /// <summary>
        /// With post data an http(s) URL gets a POST of it.
        /// </summary>
        public WebDownload(string url, Hash128? hash, byte[] postData)
        {
            _url = url;
            _postData = postData;
            _task = Task.Run(() => Fetch(hash));
        }

        public bool isDone
        {
            get { return _task.IsCompleted; }
        }

        public float progress
        {
            get
            {
                if (_task.IsCompleted)
                {
                    return 1f;
                }
                long length = Interlocked.Read(ref _length);
                return length > 0 ? (float)Interlocked.Read(ref _received) / length : 0f;
            }
        }

        /// <summary>
        /// The bytes once done without error, else null.
        /// </summary>
        public byte[] bytes
        {
            get { return _task.IsCompleted && _task.Status == TaskStatus.RanToCompletion ? _task.Result : null; }
        }

        public string error
        {
            get
            {
                if (!_task.IsFaulted)
                {
                    return null;
                }
                Exception e = _task.Exception.GetBaseException();
                return e.Message;
            }
        }

        private async Task<byte[]> Fetch(Hash128? hash)
        {
            if (hash.HasValue && Caching.IsVersionCached(_url, hash.Value))
            {
                return File.ReadAllBytes(Caching.GetCachedPath(_url, hash.Value));
            }
            byte[] data;
            if (_url.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
            {
                data = File.ReadAllBytes(LocalPath(_url));
            }
            else
            {
                data = await Get();
            }
            if (hash.HasValue)
            {
                Caching.Store(_url, hash.Value, data);
            }
            return data;
        }

        /// <summary>
        /// "file:///C:/x" is C:/x on Windows; "file:///x" and "file:////x" are /x elsewhere.
        /// </summary>
        private static string LocalPath(string url)
        {
            string path = Uri.UnescapeDataString(url.Substring("file:".Length)).TrimStart('/');
            if (Path.DirectorySeparatorChar == '/')
            {
                path = "/" + path;
            }
            return path;
        }

        private async Task<byte[]> Get()
        {
            HttpRequestMessage request = new HttpRequestMessage(_postData != null ? HttpMethod.Post : HttpMethod.Get, _url);
            if (_postData != null)
            {
                request.Content = new ByteArrayContent(_postData);
                request.Content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
            }
            using (HttpResponseMessage response = await _client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead))
            {
                if (!response.IsSuccessStatusCode)
                {
                    throw new IOException((int)response.StatusCode + " " + response.ReasonPhrase);
                }
                Interlocked.Exchange(ref _length, response.Content.Headers.ContentLength ?? -1);
                using (Stream stream = await response.Content.ReadAsStreamAsync())
                using (MemoryStream ms = new MemoryStream())
                {
                    byte[] buffer = new byte[8192];
                    int read;
                    while ((read = await stream.ReadAsync(buffer, 0, buffer.Length)) > 0)
                    {
                        ms.Write(buffer, 0, read);
                        Interlocked.Add(ref _received, read);
                    }
                    return ms.ToArray();
                }
            }
        }
    }
}
