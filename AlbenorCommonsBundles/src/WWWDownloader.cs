using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Albenor.Commons.Bundles
{
    /// <summary>
    /// Base of the downloaders that fetch bundle files from BaseUrl ahead of their use.
    /// </summary>
    public abstract class WWWDownloader
    {
        private static DownloadRunner runner;

        //同时下载的最大任务数
        protected int maxTaskCount = 5;

        protected string baseUrl;

        /// <summary>
        /// The download root; file names are joined to it with no separator, so it must end with one.
        /// </summary>
        public string BaseUrl
        {
            get { return baseUrl; }
            set { baseUrl = value; }
        }

        public string GetDownloadURL(string fileName)
        {
            return baseUrl + fileName;
        }

        /// <summary>
        /// Starts the download of the files on a coroutine; the result is done when all are there.
        /// </summary>
        public IAsyncResult<bool> Download(List<BundleDescription> files)
        {
            if (runner == null)
            {
                runner = new GameObject("WWWDownloader").AddComponent<DownloadRunner>();
            }
            DownloadAsyncResult<bool> result = new DownloadAsyncResult<bool>();
            runner.StartCoroutine(DoDownload(result, files));
            return result;
        }

        protected abstract IEnumerator DoDownload(DownloadAsyncResult<bool> result, List<BundleDescription> files);

        private class DownloadRunner : MonoBehaviour
        {
        }
    }
}
