/*
 * Finds and parses the bundle manifest and builds the IResources used to load asset bundles, then
 * keeps groups of preloaded bundles under caller-chosen keys. Startup must run first: it resolves
 * the base URL, reads bundles.dat through Load and GetBundleManifestFilename, and only then
 * assigns resources, which PreLoad needs. Where files are read from depends on the editor, the
 * platform, and whether CurrVersion is newer than OriginalVersion, the version built from
 * PublishSetting. Load reads the manifest either from a plain file or from an entry inside an
 * archive such as an apk.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Ionic.Zip;
using Albenor;
using Albenor.Commons;
using Albenor.Commons.Bundles;
using UnityEngine;
using Resources = UnityEngine.Resources;

public class AlbenorResourceManager
{
    //////////////////////////////////////////////////////////////////////////
    //单例
    private static AlbenorResourceManager _instance;
    private string root;
    private Configuration globalConfiguration;
    private Version currVersion;
    public static readonly string VERSION = "_VERSION";
    public static readonly string RESOURCES_URL = "RESOURCES_URL";
    /// <summary>
    /// In the editor a FileConfiguration is created and registered under the same key; elsewhere
    /// the existing global configuration is used. GetDownloadBaseUrl reads RESOURCES_URL from
    /// whichever one is picked here.
    /// </summary>
    private AlbenorResourceManager()
    {
        if (Application.isEditor)
        {
            globalConfiguration = new FileConfiguration("APPLICATION_GLOBAL_KEY");
            Configuration.SetConfiguration("APPLICATION_GLOBAL_KEY", globalConfiguration);
        }
        else
        {
            globalConfiguration = Configuration.GetGlobalConfiguration();
        }
    }

    public static AlbenorResourceManager GetInstance()
    {
        if (_instance == null)
        {
            _instance = new AlbenorResourceManager();
        }
        return _instance;
    }


    /// <summary>
    /// 当前版本，某资源版本有更新时，递增
    /// </summary>
    public Version CurrVersion
    {
        get
        {
            if (currVersion != null)
            {
                return currVersion;
            }

            // Reads VERSION from the global configuration rather than from globalConfiguration,
            // defaulting to codeVersion.resVersion.0 from the publish setting. A malformed stored
            // string makes the Version constructor throw.
            var conf = Configuration.GetGlobalConfiguration();
            string version = conf.GetString(VERSION,
                string.Format("{0}.{1}.{2}",
                    PublishSetting.codeVersion,
                    PublishSetting.resVersion, 0));
            Version localVersion = new Version(version);
            var appVersion = OriginalVersion;
            // The later of the two wins. For example, a stored 1.2.5 against 1.2.0 gives 1.2.5,
            // while a stored 1.1.9 older than the installed build gives 1.2.0. The result is
            // cached until the setter replaces it.
            currVersion = localVersion > appVersion ? localVersion : appVersion;
            return currVersion;
        }
        // Assigns without comparing against OriginalVersion. GetBundleManifestFilename looks in
        // the storable directory only while this value stays above it.
        set { currVersion = value; }
    }

    private Version originalVersion;

    public Version OriginalVersion
    {
        get
        {
            if (originalVersion == null)
            {
                originalVersion = new Version(PublishSetting.codeVersion, PublishSetting.resVersion, 0);
            }

            return originalVersion;
        }
    }



    ///////////////////////////////////////////////////

    private bool useCache = false;

    public bool UseCache
    {
        get { return useCache; }
        set
        {
            useCache = value;
            BundleFileUtil.UseCache = useCache;
        }
    }

    /// <summary>
    /// Preloaded bundles grouped by the key given to PreLoad; UnLoad disposes a whole group at
    /// once.
    /// </summary>
    private Dictionary<string, List<Bundle>> bundles = new Dictionary<string, List<Bundle>>();

    private Albenor.PublishSetting publishSetting;

    public virtual Albenor.PublishSetting PublishSetting
    {
        get
        {
            // Resources.Load returns null when the asset is missing, and a null result is not
            // cached, so each later access tries the load again.
            return publishSetting ??
                   (publishSetting = Resources.Load<Albenor.PublishSetting>("PublishSetting"));
        }
    }

    public string GetPlatformFolderForAssetBundles(RuntimePlatform platform)
    {
        // Editor platforms other than WindowsEditor fall to the default and return null. Both
        // callers here pass Android regardless of the running platform.
        switch (platform)
        {
            case RuntimePlatform.Android:
                return "Android";
            case RuntimePlatform.IPhonePlayer:
                return "iOS";
            case RuntimePlatform.WindowsWebPlayer:
            case RuntimePlatform.OSXWebPlayer:
                return "WebPlayer";
            case RuntimePlatform.WindowsEditor:
            case RuntimePlatform.WindowsPlayer:
                return "Windows";
            case RuntimePlatform.OSXPlayer:
                return "OSX";
            default:
                return null;
        }
    }

    public virtual string GetDownloadBaseUrl()
    {
        if (globalConfiguration.ContainsKey(RESOURCES_URL))
        {
            return globalConfiguration.GetString(RESOURCES_URL);
        }
        if (Application.isEditor)
        {
            string tmpPath = Environment.CurrentDirectory.Replace("\\", "/") +
                              string.Format("/Releases/{0}/{1}/target/", GetPlatformFolderForAssetBundles(RuntimePlatform.Android), Application.version);
            if (Directory.Exists(tmpPath))
            {
                return "file:///" + tmpPath;
            }

            tmpPath = BundleFileUtil.GetStorableDirectory();
            if (Directory.Exists(tmpPath))
            {
                return "file:///" + tmpPath;
            }
            return "file:///" + BundleFileUtil.GetReadOnlyDirectory();
        }

        if (RuntimePlatform.Android.Equals(Application.platform))
        {
            return BundleFileUtil.GetReadOnlyDirectory();
        }

        return "file:///" + BundleFileUtil.GetReadOnlyDirectory();
    }

    private static readonly string manifestName = "bundles.dat";
    /// <summary>
    /// Passed to BundleManifest.Parser by Startup, so it must be set before Startup to take effect.
    /// </summary>
    private List<string> variants;


    public List<string> Variants
    {
        get { return variants; }
        set { variants = value; }
    }

    public void Startup()
    {
        root = GetDownloadBaseUrl();
        var manifest = Load(manifestName, variants);
        // Forced off here, which also resets BundleFileUtil.UseCache, so a value assigned before
        // Startup does not carry into the loader builder.
        UseCache = false;
        resources = BundleResources.Create(root, manifest, new WWWCompositeBundleLoaderBuilder(UseCache));
    }

    protected virtual string GetBundleManifestFilename(string filename)
    {
        string rootPath = null;
        if (Application.isEditor) //优先读取导出的内容
        {
            rootPath = Environment.CurrentDirectory.Replace("\\", "/") + string.Format("/Releases/{0}/{1}/target/", GetPlatformFolderForAssetBundles(RuntimePlatform.Android), Application.version) + filename;
            if (File.Exists(rootPath))
            {
                return rootPath;
            }
        }
        //更新优先从可写目录读
        if (CurrVersion > OriginalVersion)
        {
            // Only when an update has raised CurrVersion above the installed version, and only if
            // the file exists there, does the storable directory win over the read-only one.
            rootPath = BundleFileUtil.GetStorableDirectory() + filename;
            if (File.Exists(rootPath)) //仅可写目录存在该文件才返回
            {
                return rootPath;
            }
        }

        rootPath = BundleFileUtil.GetReadOnlyDirectory() + filename;
        rootPath = Regex.Replace(rootPath, "^jar:file:///", string.Empty);
        return rootPath;
    }

    /// <summary>
    /// manifest配置文件解析
    /// </summary>
    /// <returns>The load.</returns>
    /// <param name="filename">Filename.</param>
    protected virtual BundleManifest Load(string filename, List<string> variants = null)
    {
        try
        {
            bool isZip = false;
            // Any path containing .jar, .apk, .zip or .obb anywhere, in any letter case, is
            // treated as an archive and split at its last '!' below.
            string rootPath = GetBundleManifestFilename(filename);

            //仅android平台进入
            if (Regex.IsMatch(rootPath, "(\\.jar)|(\\.apk)|(\\.zip)|(\\.obb)", RegexOptions.Singleline | RegexOptions.IgnoreCase))
            {
                isZip = true;
            }
            using (MemoryStream ms = new MemoryStream())
            {
                if (isZip == false)
                {
                    //非Android平台处理
                    FileInfo fileInfo = new FileInfo(rootPath);
                    // A missing file returns null rather than throwing, and Startup passes that
                    // null on to BundleResources.Create.
                    if (fileInfo.Exists == false)
                    {
                        Debug.LogErrorFormat("BundleManifest 加载失败,文件不存在. {0}", rootPath);
                        return null;
                    }
                    using (FileStream fs = fileInfo.OpenRead())
                    {
                        byte[] bytes = new byte[BUFFER_SIZE];
                        long length = fileInfo.Length;
                        int offset = 0;
                        // Copies the file into memory in chunks of at most BUFFER_SIZE bytes, e.g.
                        // a 5000-byte file reads 2048, 2048 and 904.
                        while (length - offset > 0)
                        {
                            int ret = fs.Read(bytes, 0, (int)Math.Min(BUFFER_SIZE, length - offset));
                            if (ret < 0)
                            {
                                Debug.LogErrorFormat("BundleManifest 读取文件错误. {0}", rootPath);
                                break;
                            }

                            ms.Write(bytes, 0, ret);
                            offset += ret;
                        }
                    }
                }
                else
                {
                    using (ZipFile zipFile = new ZipFile(GetCompressedFileName(rootPath)))
                    {
                        string entryName = GetCompressedEntryName(rootPath);
                        // A missing entry is logged with both the full path and the entry name,
                        // then returns null.
                        if (zipFile.ContainsEntry(entryName) == false)
                        {
                            Debug.LogErrorFormat("BundleManifest 加载失败,文件不存在. {0},Entry:{1}", rootPath, entryName);
                            return null;
                        }
                        ZipEntry entry = zipFile[entryName];
                        using (Stream stream = entry.OpenReader())
                        {
                            byte[] bytes = new byte[BUFFER_SIZE];
                            long length = entry.UncompressedSize;
                            int offset = 0;
                            while (length - offset > 0)
                            {
                                int ret = stream.Read(bytes, 0, (int)Math.Min(BUFFER_SIZE, length - offset));
                                if (ret < 0)
                                {
                                    Debug.LogErrorFormat("BundleManifest 读取文件错误. {0}", rootPath);
                                    break;
                                }
                                ms.Write(bytes, 0, ret);
                                offset += ret;
                            }
                        }
                    }
                }
                return BundleManifest.Parser(
                   System.Text.Encoding.UTF8.GetString(ms.ToArray()), variants);
            }
        }
        catch (IOException e)
        {
            // Only IOException is caught here; any other exception, such as one from parsing,
            // reaches the caller.
            Debug.LogErrorFormat("BundleManifest 读取文件错误. error:{0}", e.StackTrace);
            return null;
        }
    }


    public string GetCompressedFileName(string url)
    {
        // Keeps the text before the last '!', e.g. a/b.apk!/assets/bundles.dat gives a/b.apk. A
        // url without '!' makes Substring throw ArgumentOutOfRangeException.
        return url.Substring(0, url.LastIndexOf("!", StringComparison.Ordinal));
    }

    public string GetCompressedEntryName(string url)
    {
        // Keeps the text after the last '!', e.g. /assets/bundles.dat from the example above;
        // without '!' the whole url is returned.
        return url.Substring(url.LastIndexOf("!", StringComparison.Ordinal) + 1);
    }

    #region Load Resource

    public void PreLoad(string key, string bundleName)
    {
        // A failed load leaves the key untouched; a successful one appends to any bundles already
        // under that key.
        IAsyncResult<Bundle> asyncResult = resources.LoadAssetBundle(bundleName);
        asyncResult.OnCallback(r =>
        {
            if (string.IsNullOrEmpty(r.Error) == false)
            {
                return;
            }
            List<Bundle> bs;
            if (!bundles.TryGetValue(key, out bs))
            {
                bs = new List<Bundle>();
                bundles.Add(key, bs);
            }
            bs.Add(r.Result);
        });
    }

    public void PreLoad(string key, params string[] bundleNames)
    {
        IAsyncResult<Bundle[]> asyncResult = resources.LoadAssetBundle(bundleNames);
        asyncResult.OnCallback(r =>
        {
            if (string.IsNullOrEmpty(r.Error) == false)
            {
                return;
            }
            List<Bundle> bs;
            if (!bundles.TryGetValue(key, out bs))
            {
                bs = new List<Bundle>();
                bundles.Add(key, bs);
            }
            // The key is created even when the result array is empty, so a successful but empty
            // load still leaves an empty group under the key.
            if (r.Result.Length > 0) bs.AddRange(r.Result);
        });
    }

    public void UnLoad(string key)
    {
        List<Bundle> bs;

        if (!bundles.TryGetValue(key, out bs))
        {
            return;
        }

        // The key is removed before disposing, so the group is gone even if a Dispose call throws
        // partway. A PreLoad still in flight for this key recreates it when its callback arrives.
        bundles.Remove(key);
        for (int i = 0; i < bs.Count; i++)
        {
            bs[i].Dispose();
        }
    }


    #region ////////////////////////////////////////

    private static int BUFFER_SIZE = 2048;
    /// <summary>
    /// Null until Startup assigns it, so PreLoad before Startup throws NullReferenceException.
    /// </summary>
    private IResources resources;

    #endregion

    #endregion
}
