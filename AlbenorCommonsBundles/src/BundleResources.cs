using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Albenor.Commons.Bundles
{
    /// <summary>
    /// The resources of the game: bundles by name through its BundleManager, and assets by path,
    /// from the bundle of that name or else from Resources.
    /// </summary>
    public class BundleResources : IResources
    {
        private static IResources resources;

        private BundleManager manager;

        private BundleManifest manifest;

        private BundleResources(BundleManager manager, BundleManifest manifest)
        {
            this.manager = manager;
            this.manifest = manifest;
        }

        /// <summary>
        /// Makes the resources on a new BundleManager object; they become the ones GetResources gives.
        /// </summary>
        public static IResources Create(string root, BundleManifest manifest, BundleLoaderBuilder builder)
        {
            BundleManager manager = new GameObject("BundleManager").AddComponent<BundleManager>();
            manager.Root = root;
            manager.Manifest = manifest;
            manager.Builder = builder;
            resources = new BundleResources(manager, manifest);
            return resources;
        }

        public static IResources GetResources()
        {
            return resources;
        }

        private BundleDescription GetDescription(string name)
        {
            if (manifest == null)
            {
                return null;
            }
            return manifest.GetDescription(name.ToLower());
        }

        public IAsyncResult<Bundle> LoadAssetBundle(string name)
        {
            BundleDescription description = GetDescription(name);
            if (description == null)
            {
                return new AsyncResult<Bundle>(null, string.Format("Not found the AssetBundle[{0}].", name));
            }
            return manager.Load(description);
        }

        /// <summary>
        /// Loads nothing when one of the names is not in the manifest.
        /// </summary>
        public IAsyncResult<Bundle[]> LoadAssetBundle(params string[] names)
        {
            List<BundleDescription> descriptions = new List<BundleDescription>();
            foreach (string name in names)
            {
                BundleDescription description = GetDescription(name);
                if (description == null)
                {
                    return new AsyncResult<Bundle[]>(new Bundle[0], string.Format("Not found the AssetBundle[{0}].", name));
                }
                descriptions.Add(description);
            }
            return manager.Load(true, descriptions.ToArray());
        }

        /// <summary>
        /// The main asset of the bundle named by the path; the bundle is released once the asset is
        /// taken, and the asset is kept in the manager's cache.
        /// </summary>
        public IAsyncResult<T> LoadAssetAsync<T>(string path) where T : Object
        {
            T asset = manager.GetAsset<Object>(path) as T;
            if (asset != null)
            {
                return new AsyncResult<T>(asset);
            }
            BundleDescription description = GetDescription(path);
            if (description == null)
            {
                return new LocalAssetLoader<T>(manager, path);
            }
            AsyncResult<T> result = new AsyncResult<T>();
            manager.StartCoroutine(DoLoadAsset(path, manager.Load(description), result));
            return result;
        }

        private IEnumerator DoLoadAsset<T>(string path, IAsyncResult<Bundle> bundleResult, AsyncResult<T> result) where T : Object
        {
            while (!bundleResult.IsDone)
            {
                yield return null;
            }
            Bundle bundle = bundleResult.Result;
            if (!string.IsNullOrEmpty(bundleResult.Error))
            {
                result.Error = bundleResult.Error;
            }
            else
            {
                result.Result = bundle.LoadAsset<T>(path);
                if (result.Result != null)
                {
                    manager.AddAsset(path, result.Result);
                }
                else
                {
                    result.Error = string.Format("Not found the Asset[{0}].", path);
                }
            }
            if (bundle != null)
            {
                bundle.Dispose();
            }
            result.Progress = 1f;
            result.IsDone = true;
            result.RaiseOnCallback();
        }
    }
}
