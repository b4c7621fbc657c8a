// Stand-in for the Unity engine's UnityEngine.Networking.UnityWebRequest with its asset bundle
// download handler: Send starts the download (through the Caching folder when a version hash is
// given) and returns an operation a coroutine can wait on.
using System;
using System.Collections;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        private readonly string _url;
        private readonly Hash128? _hash;
        private readonly DownloadHandler _downloadHandler;
        private WebDownload _download;

        private UnityWebRequest(string url, Hash128? hash, DownloadHandler handler)
        {
            _url = url;
            _hash = hash;
            _downloadHandler = handler;
        }

        /// <summary>
        /// The crc argument is ignored in this stub, unlike Unity, which checks a nonzero CRC
        /// against the downloaded bundle and fails the request when they differ.
        /// </summary>
        public static UnityWebRequest GetAssetBundle(string uri, Hash128 hash, uint crc)
        {
            return new UnityWebRequest(uri, hash, new DownloadHandlerAssetBundle(uri));
        }

        public string url
        {
            get { return _url; }
        }

        public DownloadHandler downloadHandler
        {
            get { return _downloadHandler; }
        }

        public AsyncOperation Send()
        {
            _download = new WebDownload(_url, _hash);
            return new UnityWebRequestAsyncOperation(this);
        }

        /// <summary>
        /// Once done, the handler gets the bytes.
        /// </summary>
        public bool isDone
        {
            get
            {
                if (_download == null || !_download.isDone)
                {
                    return false;
                }
                if (_downloadHandler.data == null)
                {
                    _downloadHandler.data = _download.bytes;
                }
                return true;
            }
        }

        public float downloadProgress
        {
            get { return _download != null ? _download.progress : 0f; }
        }

        public string error
        {
            get { return isDone ? _download.error : null; }
        }

        /// <summary>
        /// An empty body in this stub, unlike Unity, where Dispose releases the request's native
        /// resources.
        /// </summary>
        public void Dispose()
        {
        }
    }

    /// <summary>
    /// What Send returns: done with its request, and an IEnumerator so a coroutine waits for it.
    /// </summary>
    internal sealed class UnityWebRequestAsyncOperation : AsyncOperation, IEnumerator
    {
        private readonly UnityWebRequest _request;

        public UnityWebRequestAsyncOperation(UnityWebRequest request)
        {
            _request = request;
        }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            progress = _request.downloadProgress;
            isDone = _request.isDone;
            return !isDone;
        }

        public void Reset()
        {
        }
    }

    public class DownloadHandler
    {
        internal byte[] data;
    }

    public sealed class DownloadHandlerAssetBundle : DownloadHandler
    {
        private readonly string _url;
        private AssetBundle _assetBundle;

        internal DownloadHandlerAssetBundle(string url)
        {
            _url = url;
        }

        public AssetBundle assetBundle
        {
            get
            {
                if (_assetBundle == null && data != null)
                {
                    _assetBundle = AssetBundle.Read(_url, data);
                }
                return _assetBundle;
            }
        }
    }
}
