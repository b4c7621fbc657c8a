// Stand-in for the Unity engine's Resources: Load("X") reads Assets/Resources/X.<ext> (names match
// without regard to case) through the asset reader; each file is read once and the same asset is
// returned after that. The asynchronous forms are done when they return.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        private static Dictionary<string, List<string>> _files;
        private static readonly Dictionary<string, Object> _loaded = new Dictionary<string, Object>();

        /// <summary>
        /// The files under Assets/Resources by their lower-case path without extension.
        /// </summary>
        private static List<string> FilesOf(string path)
        {
            if (_files == null)
            {
                _files = new Dictionary<string, List<string>>();
                string root = Path.Combine(Application.dataPath, "Resources");
                if (Directory.Exists(root))
                {
                    foreach (string file in Directory.GetFiles(root, "*", SearchOption.AllDirectories))
                    {
                        string relative = Path.GetRelativePath(root, file).Replace("\\", "/");
                        string key = Path.ChangeExtension(relative, null).ToLowerInvariant();
                        List<string> files;
                        if (!_files.TryGetValue(key, out files))
                        {
                            files = new List<string>();
                            _files.Add(key, files);
                        }
                        files.Add(file);
                    }
                }
            }
            List<string> found;
            return _files.TryGetValue(path.ToLowerInvariant(), out found) ? found : new List<string>();
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        /// <summary>
        /// The first asset at that path of the type asked for, or null.
        /// </summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            foreach (string file in FilesOf(path))
            {
                Object asset;
                if (!_loaded.TryGetValue(file, out asset))
                {
                    asset = AssetReader.ReadFile(file);
                    _loaded[file] = asset;
                }
                if (systemTypeInstance.IsInstanceOfType(asset))
                {
                    return asset;
                }
            }
            return null;
        }

        public static ResourceRequest LoadAsync(string path)
        {
            return LoadAsync(path, typeof(Object));
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            return LoadAsync(path, typeof(T));
        }

        public static ResourceRequest LoadAsync(string path, Type type)
        {
            ResourceRequest request = new ResourceRequest();
            request.asset = Load(path, type);
            request.progress = 1f;
            request.isDone = true;
            return request;
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }
}
