/*
 * Tests two cache downloaders that fetch bundles named by manifest descriptions from BaseUrl plus
 * each UniqueFullName: WWWCacheDownloader from a local HTTP server and
 * UnityWebRequestCacheDownloader from file URLs. The checks cover progress that counts stored
 * bundles as done, requests only for unstored files, Caching entries under each hash, and a 404
 * error for an unknown bundle.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using Albenor.Commons.Bundles;
using UnityEngine;
using Xunit;

public class DownloadTests
{
    private static readonly string BundlesFolder = Application.streamingAssetsPath + "/bundles/";

    /// <summary>
    /// Serves the shipped bundle files on 127.0.0.1, recording the files asked for.
    /// </summary>
    private sealed class BundleServer
    {
        private readonly HttpListener _listener = new HttpListener();
        public readonly List<string> requested = new List<string>();
        public readonly string url;

        public BundleServer()
        {
            // HttpListener requires the prefix to end with a slash.
            url = "http://127.0.0.1:" + Host.FreePort() + "/";
            _listener.Prefixes.Add(url);
            _listener.Start();
            // A background thread answers requests so the test's frame loop keeps running, and it
            // does not hold the process open.
            new Thread(Serve) { IsBackground = true }.Start();
        }

        private void Serve()
        {
            try
            {
                while (true)
                {
                    HttpListenerContext context = _listener.GetContext();
                    // The URL path, minus its leading slash, is taken as a file name in the
                    // bundles folder.
                    string file = BundlesFolder + context.Request.Url.AbsolutePath.TrimStart('/');
                    // The server thread adds while the test thread reads the list, so access is
                    // locked.
                    lock (requested)
                    {
                        requested.Add(Path.GetFileName(file));
                    }
                    if (File.Exists(file))
                    {
                        byte[] bytes = File.ReadAllBytes(file);
                        context.Response.ContentLength64 = bytes.Length;
                        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    }
                    else
                    {
                        context.Response.StatusCode = 404;
                    }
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

    private static List<BundleDescription> Descriptions(params string[] names)
    {
        BundleManager manager = UnityEngine.Object.FindObjectOfType<BundleManager>();
        return new List<BundleDescription>(System.Array.ConvertAll(names, n => manager.Manifest.GetDescription(n)));
    }

    [Fact]
    public void TheMissingBundlesDownloadIntoTheCache()
    {
        Host.Start();
        List<BundleDescription> files = Descriptions("ui/dialog", "ui/1000", "shaders/1000");
        string storable = BundleFileUtil.GetStorableDirectory();
        Directory.CreateDirectory(storable);
        // The third bundle is copied into the storable directory first so the downloader finds it
        // present and skips it.
        File.Copy(BundlesFolder + files[2].UniqueFullName, storable + files[2].UniqueFullName, true);
        BundleServer server = new BundleServer();
        try
        {
            WWWCacheDownloader downloader = new WWWCacheDownloader();
            downloader.BaseUrl = server.url;
            // Progress is weighted by size: with sizes 100, 50 and 50 and the last already stored,
            // it starts at 50 / 200 = 0.25.
            IAsyncResult<bool> result = downloader.Download(files);
            // The bundle already there counts as done.
            Assert.Equal((float)files[2].Size / (files[0].Size + files[1].Size + files[2].Size), result.Progress);
            Host.RunUntil(delegate { return result.IsDone; });

            Assert.True(result.Result);
            Assert.Equal(1f, result.Progress);
            // The two downloads run side by side, so they may reach the server in either order.
            Assert.Equal(new string[] { files[0].UniqueFullName, files[1].UniqueFullName }.OrderBy(n => n), server.requested.OrderBy(n => n));
            Assert.True(Caching.IsVersionCached(files[1].UniqueFullName, Hash128.Parse(files[1].Hash)));

            // This description is not in the manifest, the server answers 404, and the download
            // ends false with an error naming that code.
            IAsyncResult<bool> missing = downloader.Download(new List<BundleDescription> { new BundleDescription("ui/none") });
            Host.RunUntil(delegate { return missing.IsDone; });
            Assert.False(missing.Result);
            Assert.Contains("404", missing.Error);
        }
        finally
        {
            server.Stop();
            File.Delete(storable + files[2].UniqueFullName);
        }
    }

    [Fact]
    public void WebRequestsDownloadFromFileUrls()
    {
        Host.Start();
        List<BundleDescription> files = Descriptions("clientdata/data", "scenes/main");
        UnityWebRequestCacheDownloader downloader = new UnityWebRequestCacheDownloader();
        // The file URL reads the shipped folder directly, so no server is needed.
        downloader.BaseUrl = "file:///" + BundlesFolder;
        bool called = false;
        IAsyncResult<bool> result = downloader.Download(files);
        // Registered after Download started, the callback still receives the result when it
        // finishes.
        result.OnCallback(r => called = r.Result);
        Host.RunUntil(delegate { return result.IsDone; });

        Assert.True(called);
        Assert.Null(result.Error);
        Assert.True(Caching.IsVersionCached(files[0].UniqueFullName, Hash128.Parse(files[0].Hash)));
        Assert.True(Caching.IsVersionCached(files[1].UniqueFullName, Hash128.Parse(files[1].Hash)));
    }
}
