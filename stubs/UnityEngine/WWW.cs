// Stand-in for the Unity engine's WWW: a download of a file:// or http:// URL, or a POST to it,
// that a coroutine can wait on (it is an IEnumerator that runs until the download is done), with
// its bytes, text, error and the asset bundle read from the bytes.
using System;
using System.Collections;
using System.Text;

namespace UnityEngine
{
    public class WWW : IDisposable, IEnumerator
    {
        private readonly WebDownload _download;
        private readonly string _url;
        private AssetBundle _assetBundle;

        public WWW(string url) : this(url, (Hash128?)null)
        {
        }

        /// <summary>
        /// Posts the data to the URL; without data it fetches the URL as WWW(url) does.
        /// </summary>
        public WWW(string url, byte[] postData)
        {
            _url = url;
            _download = new WebDownload(url, null, postData);
        }

        private WWW(string url, Hash128? hash)
        {
            _url = url;
            _download = new WebDownload(url, hash);
        }

        /// <summary>
        /// Served from Caching when that version is there, else downloaded and kept there.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, Hash128 hash, uint crc)
        {
            return new WWW(url, hash);
        }

        public string url
        {
            get { return _url; }
        }

        public bool isDone
        {
            get { return _download.isDone; }
        }

        public float progress
        {
            get { return _download.progress; }
        }

        public string error
        {
            get { return _download.error; }
        }

        public byte[] bytes
        {
            get { return _download.bytes; }
        }

        public string text
        {
            get
            {
                byte[] data = bytes;
                return data != null ? Encoding.UTF8.GetString(data) : null;
            }
        }

        public AssetBundle assetBundle
        {
            get
            {
                if (_assetBundle == null && bytes != null)
                {
                    _assetBundle = AssetBundle.Read(_url, bytes);
                }
                return _assetBundle;
            }
        }

        public void Dispose()
        {
        }

        object IEnumerator.Current
        {
            get { return null; }
        }

        bool IEnumerator.MoveNext()
        {
            return !isDone;
        }

        void IEnumerator.Reset()
        {
        }
    }
}
