/*
 * Checks how the resource and configuration singletons start up and read their settings. The
 * shipped manifest gives a download URL in the streaming assets and version 1.0.0, and a settings
 * file in the persistent data folder can replace the URL and raise the version. A configuration
 * registered under the global key becomes the global one. The basic-resource loader reports ready
 * even when one of its bundles is missing. Singletons and files outlive each test, so tests that
 * write the settings file or swap the global configuration undo it in finally blocks.
 */
using System;
using System.IO;
using Albenor.Commons;
using Albenor.Commons.Bundles;
using UnityEngine;
using Xunit;

public class ResourceTests
{
    /// <summary>
    /// Same base name as the key given to SetConfiguration below, and FileConfiguration("other")
    /// reads other.properties, so this is the file the global configuration reads.
    /// </summary>
    private static readonly string SettingsFile = Path.Combine(Host.PersistentDataPath, "APPLICATION_GLOBAL_KEY.properties");

    [Fact]
    public void StartupMakesTheResourcesFromTheShippedManifest()
    {
        Host.Start();
        IAsyncResult<Bundle> result = BundleResources.GetResources().LoadAssetBundle("ClientData/data");
        Host.RunUntil(delegate { return result.IsDone; });

        Assert.Null(result.Error);
        result.Result.Dispose();
        AlbenorResourceManager manager = AlbenorResourceManager.GetInstance();
        // With no settings file, the base URL is the bundles folder of the streaming assets, as a
        // file URL with a trailing slash.
        Assert.Equal("file:///" + Application.streamingAssetsPath + "/bundles/", manager.GetDownloadBaseUrl());
        Assert.Equal(new Version(1, 0, 0), manager.OriginalVersion);
    }

    [Fact]
    public void SettingsGiveTheResourcesUrlAndTheStoredVersion()
    {
        Host.Start();
        AlbenorResourceManager manager = AlbenorResourceManager.GetInstance();
        try
        {
            // The leading # line is skipped and the spaces around = are trimmed, since the URL
            // comes back without them.
            File.WriteAllText(SettingsFile, "# stored\nRESOURCES_URL = http://127.0.0.1:8/res/\n_VERSION=1.2.0\n");
            // Setting the version to null before each read is what lets the new file contents show
            // up in the asserts.
            manager.CurrVersion = null;
            Assert.Equal("http://127.0.0.1:8/res/", manager.GetDownloadBaseUrl());
            Assert.Equal(new Version(1, 2, 0), manager.CurrVersion);

            // A stored version older than the published one gives way to it.
            File.WriteAllText(SettingsFile, "_VERSION=0.9.0\n");
            manager.CurrVersion = null;
            Assert.Equal(new Version(1, 0, 0), manager.CurrVersion);
            // The rewritten file has no URL line and the global configuration no longer holds one,
            // so the file is read again rather than kept.
            Assert.False(Configuration.GetGlobalConfiguration().ContainsKey("RESOURCES_URL"));
            Assert.Equal("none", Configuration.GetGlobalConfiguration().GetString("RESOURCES_URL", "none"));
        }
        finally
        {
            File.Delete(SettingsFile);
            // Reset so the version read from the settings does not carry into other tests.
            manager.CurrVersion = null;
        }
    }

    [Fact]
    public void ARegisteredConfigurationIsTheGlobalOne()
    {
        Host.Start();
        Configuration global = Configuration.GetGlobalConfiguration();
        File.WriteAllText(Path.Combine(Host.PersistentDataPath, "other.properties"), "key=value\n");
        FileConfiguration other = new FileConfiguration("other");
        Configuration.SetConfiguration("APPLICATION_GLOBAL_KEY", other);
        try
        {
            Assert.Same(other, Configuration.GetGlobalConfiguration());
            Assert.Equal("value", Configuration.GetGlobalConfiguration().GetString("key"));
        }
        finally
        {
            // Restored in finally because the global configuration is shared by every test.
            Configuration.SetConfiguration("APPLICATION_GLOBAL_KEY", global);
        }
    }

    [Fact]
    public void BasicResourcesLoadAtTheStartThenReportReady()
    {
        AlbenorBasicResLoader loader = AlbenorBasicResLoader.GetInstance();
        int ready = 0;
        AlbenorSimpleDele onReady = delegate { ready++; };
        loader.OnBasicResReady += onReady;
        // The singleton may have reported ready before the handler was added, so the wait also
        // ends once one of its effects can be fetched.
        Host.RunUntil(delegate { return ready > 0 || Loaded(loader, "Effect/19814_diaoluotuowei_01"); });
        // Once ready, BeginLoad raises the event again at once.
        loader.BeginLoad();
        loader.OnBasicResReady -= onReady;

        Assert.True(ready > 0);
        GameObject prefab = (GameObject)loader.GetResource("Creature/SpriteViewRoot");
        Assert.Equal("SpriteViewRoot", prefab.name);
        Assert.False(prefab.activeInHierarchy);
        Assert.NotNull(loader.GetResource("Effect/19800_zouyan"));
    }

    [Fact]
    public void BasicResourcesReportReadyAlsoWhenABundleFails()
    {
        Host.Start();
        // Activator with nonPublic true builds a separate loader through the non-public
        // constructor, leaving the singleton alone.
        AlbenorBasicResLoader loader = (AlbenorBasicResLoader)Activator.CreateInstance(typeof(AlbenorBasicResLoader), true);
        loader.RegistBasicRes(AlbenorResType.UI, "missing");
        bool ready = false;
        loader.OnBasicResReady += delegate { ready = true; };
        loader.BeginLoad();
        Host.RunUntil(delegate { return ready; });

        // The creature root is still served although the registered UI bundle failed, so one
        // failure does not hold back the ready event or the other resources.
        Assert.NotNull(loader.GetResource("Creature/SpriteViewRoot"));
    }

    /// <summary>
    /// GetResource throws KeyNotFoundException for a path it cannot give yet; that is turned into
    /// false so the path can be polled.
    /// </summary>
    private static bool Loaded(AlbenorBasicResLoader loader, string path)
    {
        try
        {
            return loader.GetResource(path) != null;
        }
        catch (System.Collections.Generic.KeyNotFoundException)
        {
            return false;
        }
    }
}
