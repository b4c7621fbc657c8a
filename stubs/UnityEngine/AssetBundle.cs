// Stand-in for the Unity engine's AssetBundle: the plain asset container, a JSON object from asset
// name ("assets/ui/dialog/toast.prefab") to asset, as the asset reader reads it. An asset is found
// by its full name, or by its file name with or without extension, without regard to case. The
// asynchronous forms are done when they return.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public sealed class AssetBundle : Object
    {
        private static readonly List<AssetBundle> _loadedBundles = new List<AssetBundle>();
        private readonly List<string> _names = new List<string>();
        private readonly Dictionary<string, JsonProperty> _entries = new Dictionary<string, JsonProperty>();
        private readonly Dictionary<string, Object> _loaded = new Dictionary<string, Object>();

        /// <summary>
        /// The bundle in the bytes, or null (with an error logged) when they hold none.
        /// </summary>
        internal static AssetBundle Read(string url, byte[] bytes)
        {
            AssetBundle bundle = new AssetBundle();
            bundle.name = url.Substring(url.LastIndexOf('/') + 1);
            try
            {
                JsonDocument document = JsonDocument.Parse(bytes);
                foreach (JsonProperty entry in document.RootElement.EnumerateObject())
                {
                    string name = entry.Name.ToLowerInvariant();
                    bundle._names.Add(name);
                    bundle._entries[name] = entry;
                }
            }
            catch (Exception e)
            {
                Debug.LogError("The AssetBundle '" + url + "' can't be loaded: " + e.Message);
                return null;
            }
            _loadedBundles.Add(bundle);
            return bundle;
        }

        /// <summary>
        /// Whether a loaded bundle holds the scene "name.unity".
        /// </summary>
        internal static bool HoldsScene(string name)
        {
            string scene = (name + ".unity").ToLowerInvariant();
            foreach (AssetBundle bundle in _loadedBundles)
            {
                foreach (string n in bundle._names)
                {
                    if (Path.GetFileName(n) == scene)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public string[] GetAllAssetNames()
        {
            return _names.ToArray();
        }

        private string FindName(string name)
        {
            if (name == null)
            {
                return null;
            }
            name = name.ToLowerInvariant();
            foreach (string n in _names)
            {
                if (n == name || Path.ChangeExtension(n, null) == name || Path.GetFileName(n) == name || Path.GetFileNameWithoutExtension(n) == name)
                {
                    return n;
                }
            }
            return null;
        }

        public bool Contains(string name)
        {
            return FindName(name) != null;
        }

        private Object Get(string name)
        {
            Object asset;
            if (!_loaded.TryGetValue(name, out asset))
            {
                asset = AssetReader.Read(_entries[name].Name, _entries[name].Value);
                _loaded[name] = asset;
            }
            return asset;
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            return (T)LoadAsset(name, typeof(T));
        }

        /// <summary>
        /// The asset of that name and type, or null.
        /// </summary>
        public Object LoadAsset(string name, Type type)
        {
            if (destroyed)
            {
                Debug.LogError("The AssetBundle '" + base.name + "' has been unloaded.");
                return null;
            }
            // A null name gives null here, where Unity throws a NullReferenceException, and an
            // empty name goes to the search like any other, where Unity throws an
            // ArgumentException.
            string found = FindName(name);
            if (found == null)
            {
                return null;
            }
            Object asset = Get(found);
            return type.IsInstanceOfType(asset) ? asset : null;
        }

        public Object[] LoadAllAssets(Type type)
        {
            List<Object> assets = new List<Object>();
            foreach (string name in _names)
            {
                Object asset = LoadAsset(name, type);
                if (asset != null)
                {
                    assets.Add(asset);
                }
            }
            return assets.ToArray();
        }

        public T[] LoadAllAssets<T>() where T : Object
        {
            Object[] assets = LoadAllAssets(typeof(T));
            T[] result = new T[assets.Length];
            Array.Copy(assets, result, assets.Length);
            return result;
        }

        public AssetBundleRequest LoadAssetAsync(string name, Type type)
        {
            Object asset = LoadAsset(name, type);
            return new AssetBundleRequest(asset);
        }

        public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object
        {
            return LoadAssetAsync(name, typeof(T));
        }

        public AssetBundleRequest LoadAllAssetsAsync(Type type)
        {
            Object[] assets = LoadAllAssets(type);
            return new AssetBundleRequest(assets.Length > 0 ? assets[0] : null);
        }

        public AssetBundleRequest LoadAllAssetsAsync<T>() where T : Object
        {
            return LoadAllAssetsAsync(typeof(T));
        }

        /// <summary>
        /// The bundle is gone; with true the assets taken from it are destroyed too.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
            {
                foreach (Object asset in _loaded.Values)
                {
                    DestroyImmediate(asset);
                }
            }
            _loaded.Clear();
            _loadedBundles.Remove(this);
            destroyed = true;
        }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        internal AssetBundleRequest(Object asset)
        {
            this.asset = asset;
            progress = 1f;
            isDone = true;
        }

        public Object asset { get; private set; }
    }
}
