/*
 * Tests bundle loading through IResources and BundleManager. Names match regardless of case, and a
 * bundle brings in its manifest dependencies once. Each load adds a reference that Dispose
 * removes, and a bundle and its dependencies unload only with the last reference. Also covered:
 * finding main assets by literal name, assets by path from bundles or Resources, errors for
 * missing items, manifest variants, preload groups and scene loading.
 */
using System;
using System.Collections.Generic;
using Albenor.Commons.Bundles;
using UnityEngine;
using Xunit;

public class BundleTests
{
    /// <summary>
    /// Starts the resources again, so that no bundle is loaded yet.
    /// </summary>
    private static IResources FreshResources()
    {
        Host.Start();
        AlbenorResourceManager.GetInstance().Startup();
        return BundleResources.GetResources();
    }

    private static T Wait<T>(IAsyncResult<T> result)
    {
        // Runs frames until IsDone, then returns Result without looking at Error.
        Host.RunUntil(delegate { return result.IsDone; });
        return result.Result;
    }

    [Fact]
    public void ABundleLoadsWithItsDependenciesOnceAndUnloadsWithTheLastReference()
    {
        IResources resources = FreshResources();
        BundleLoader dialog = (BundleLoader)Wait(resources.LoadAssetBundle("UI/Dialog"));
        Assert.Null(dialog.Error);
        Assert.Equal("Toast", dialog.LoadAsset<GameObject>("Toast").name);
        // Dependencies come from the manifest in order, under lower-case names, each as its own
        // BundleLoader.
        Assert.Equal(new string[] { "ui/1000", "shaders/1000" }, dialog.Dependencies.ConvertAll(d => d.Name).ToArray());
        BundleLoader common = dialog.Dependencies[0];
        Assert.NotNull(common.Bundle);

        // A differently cased name returns the same loader and adds a second reference, so the
        // first Dispose below leaves the bundle loaded.
        Assert.Same(dialog, Wait(resources.LoadAssetBundle("ui/dialog")));
        dialog.Dispose();
        Assert.NotNull(dialog.Bundle);
        dialog.Dispose();
        Assert.Null(dialog.Bundle);
        Assert.Null(common.Bundle);
        // Once unloaded, the loader refuses asset requests with ObjectDisposedException.
        Assert.Throws<ObjectDisposedException>(() => dialog.LoadAsset<GameObject>("Toast"));
    }

    [Fact]
    public void ADependencyLoadedFirstUnloadsWithItsDependent()
    {
        IResources resources = FreshResources();
        BundleLoader shaders = (BundleLoader)Wait(resources.LoadAssetBundle("Shaders/1000"));
        Bundle[] both = Wait(resources.LoadAssetBundle("UI/1000", "Scenes/Main"));
        BundleLoader dialog = (BundleLoader)Wait(resources.LoadAssetBundle("UI/Dialog"));
        // Shaders/1000 and UI/1000 were loaded directly and are also dependencies of UI/Dialog, so
        // they stay until the dependent is disposed.
        shaders.Dispose();
        Array.ForEach(both, b => b.Dispose());
        dialog.Dispose();

        Assert.Null(dialog.Bundle);
        Assert.Null(((BundleLoader)both[0]).Bundle);
        Assert.Null(shaders.Bundle);
    }

    [Fact]
    public void AMainAssetIsFoundByItsLiteralName()
    {
        FreshResources();
        BundleManager manager = UnityEngine.Object.FindObjectOfType<BundleManager>();
        string folder = System.IO.Path.Combine(Host.PersistentDataPath, "main-assets");
        System.IO.Directory.CreateDirectory(folder);
        // The parentheses in one name and the shared start of test/b and test/bc check that lookup
        // compares the whole literal path.
        BundleDescription brackets = new BundleDescription("test/a(1)");
        BundleDescription prefix = new BundleDescription("test/b");
        // Each file, named by UniqueFullName, holds JSON mapping asset paths to a type and its
        // fields.
        System.IO.File.WriteAllText(System.IO.Path.Combine(folder, brackets.UniqueFullName), "{\"assets/test/a(1).asset\": {\"AudioClip\": {\"length\": 1}}}");
        System.IO.File.WriteAllText(System.IO.Path.Combine(folder, prefix.UniqueFullName), "{\"assets/test/bc.asset\": {\"AudioClip\": {\"length\": 1}}, \"assets/test/b.asset\": {\"AudioClip\": {\"length\": 2}}}");
        string root = manager.Root;
        // Root points at the folder only for these two loads and is restored right after, so later
        // loads use the usual location.
        manager.Root = "file://" + folder + "/";
        Bundle a = Wait(manager.Load(brackets, false));
        Bundle b = Wait(manager.Load(prefix, false));
        manager.Root = root;

        Assert.Equal("a(1)", a.LoadAsset<AudioClip>("test/a(1)").name);
        // Lookup ignores case and picks test/b.asset with length 2, not test/bc.asset with length
        // 1.
        Assert.Equal(2f, b.LoadAsset<AudioClip>("Test/B").length);
        a.Dispose();
        b.Dispose();
    }

    [Fact]
    public void AssetsLoadByPathFromTheirBundleOrFromResources()
    {
        IResources resources = FreshResources();
        Bundle[] both = Wait(resources.LoadAssetBundle("UI/1000", "Scenes/Main"));
        Assert.Equal(2, both.Length);
        Array.ForEach(both, b => b.Dispose());

        GameObject atlas = Wait(resources.LoadAssetAsync<GameObject>("UI/1000"));
        Assert.Equal("1000", atlas.name);
        Assert.Same(atlas, Wait(resources.LoadAssetAsync<GameObject>("UI/1000")));
        // This path names no bundle, so the asset comes from Resources.
        GameObject local = Wait(resources.LoadAssetAsync<GameObject>("Creature/LootItem.prefab"));
        Assert.Equal("LootItem", local.name);
    }

    [Fact]
    public void MissingBundlesAndAssetsEndWithAnError()
    {
        IResources resources = FreshResources();
        IAsyncResult<Bundle> bundle = resources.LoadAssetBundle("UI/Nothing");
        IAsyncResult<Bundle[]> some = resources.LoadAssetBundle("UI/1000", "UI/Nothing");
        IAsyncResult<GameObject> notInBundle = resources.LoadAssetAsync<GameObject>("ClientData/data");
        IAsyncResult<GameObject> notInResources = resources.LoadAssetAsync<GameObject>("UI/Nothing");
        IAsyncResult<TextAsset> otherType = resources.LoadAssetAsync<TextAsset>("UI/1000");
        // Only the asset loads are waited on; the bundle loads are expected to have finished by
        // then.
        Host.RunUntil(delegate { return notInBundle.IsDone && notInResources.IsDone && otherType.IsDone; });

        Assert.True(bundle.IsDone && some.IsDone);
        Assert.Contains("ui/nothing", (bundle.Error + some.Error).ToLower());
        // One missing name empties the whole array rather than returning the bundles that did
        // load.
        Assert.Empty(some.Result);
        Assert.Contains("ClientData/data", notInBundle.Error);
        Assert.Null(notInBundle.Result);
        Assert.Contains("UI/Nothing", notInResources.Error);
        Assert.NotNull(otherType.Error);
    }

    [Fact]
    public void TheManifestLinksDependenciesAndTakesTheFirstVariant()
    {
        string text = "{\"bundles\": [" +
            "{\"name\": \"ui/a.hd\", \"hash\": \"1\", \"dependencies\": [\"ui/b\"]}," +
            "{\"name\": \"ui/a.sd\", \"hash\": \"2\", \"dependencies\": []}," +
            "{\"name\": \"ui/b\", \"hash\": \"3\", \"dependencies\": []}]}";
        // The variant list picks ui/a.sd for ui/a although ui/a.hd comes first in the JSON; with
        // no variant list, the bare name resolves to nothing.
        BundleManifest manifest = BundleManifest.Parser(text, new List<string> { "sd", "hd" });

        Assert.Equal("ui/a.sd", manifest.GetDescription("ui/a").Name);
        Assert.Equal("ui/b", manifest.GetDescription("ui/a.hd").GetAllDependencies()[0].Name);
        Assert.Null(BundleManifest.Parser(text, null).GetDescription("ui/a"));
    }

    [Fact]
    public void PreloadedGroupsHoldTheirBundlesUntilUnloaded()
    {
        FreshResources();
        AlbenorResourceManager manager = AlbenorResourceManager.GetInstance();
        manager.PreLoad("group", "UI/Dialog");
        manager.PreLoad("group", "Scenes/Main", "UI/1000");
        IResources resources = BundleResources.GetResources();
        BundleLoader dialog = (BundleLoader)Wait(resources.LoadAssetBundle("UI/Dialog"));
        BundleLoader scene = (BundleLoader)Wait(resources.LoadAssetBundle("Scenes/Main"));
        dialog.Dispose();
        scene.Dispose();
        Assert.NotNull(dialog.Bundle);
        Assert.NotNull(scene.Bundle);

        // UnLoad is called twice, matching the two PreLoad calls for the group; only then are both
        // bundles gone.
        manager.UnLoad("group");
        manager.UnLoad("group");
        Assert.Null(dialog.Bundle);
        Assert.Null(scene.Bundle);
    }

    [Fact]
    public void ASceneLoadsFromItsBundleAndCallsBack()
    {
        Host.Start();
        BundleManager manager = UnityEngine.Object.FindObjectOfType<BundleManager>();
        // One scene is in its bundle, one bundle lacks its scene, and one bundle is absent from
        // the manifest.
        SceneLoader loader = new SceneLoader(manager, manager.Manifest.GetDescription("scenes/main"), "Scenes/Main");
        SceneLoader notInBundle = new SceneLoader(manager, manager.Manifest.GetDescription("scenes/main"), "Scenes/NoSuchScene");
        SceneLoader missing = new SceneLoader(manager, new BundleDescription("scenes/none"), "Scenes/None");
        bool loaded = false;
        bool lacked = true;
        bool failed = true;
        loader.OnCallback(r => loaded = r.Result);
        notInBundle.OnCallback(r => lacked = r.Result);
        missing.OnCallback(r => failed = r.Result);
        manager.StartCoroutine(loader.Load());
        manager.StartCoroutine(notInBundle.Load());
        manager.StartCoroutine(missing.Load());
        Host.RunUntil(delegate { return loader.IsDone && notInBundle.IsDone && missing.IsDone; });

        Assert.True(loaded);
        Assert.Equal(1f, loader.Progress);
        Assert.False(lacked);
        // Once loaded, the scene's bundle is no longer held by the manager.
        Assert.Null(manager.Get("scenes/main"));
        Assert.False(failed);
        Assert.NotNull(missing.Error);
    }
}
