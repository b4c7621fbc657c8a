// Stand-in for the Unity engine's Caching: the version cache of downloaded asset bundles, a real
// folder under the persistent-data folder, one file per bundle file name and version hash.
using System.IO;

namespace UnityEngine
{
    public static class Caching
    {
        private static string CacheFolder
        {
            get { return Path.Combine(Application.persistentDataPath, "Caching"); }
        }

        /// <summary>
        /// The cache knows a bundle by the file name at the end of its URL.
        /// </summary>
        internal static string GetCachedPath(string url, Hash128 hash)
        {
            string fileName = url.Substring(url.LastIndexOf('/') + 1);
            return Path.Combine(CacheFolder, fileName, hash.ToString());
        }

        public static bool IsVersionCached(string url, Hash128 hash)
        {
            return File.Exists(GetCachedPath(url, hash));
        }

        /// <summary>
        /// The file appears whole or not at all.
        /// </summary>
        internal static void Store(string url, Hash128 hash, byte[] bytes)
        {
            string path = GetCachedPath(url, hash);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path + ".part", bytes);
            File.Move(path + ".part", path, true);
        }
    }
}
