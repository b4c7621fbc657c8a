/*
 * Static helpers that decide where a bundle file can be found and that name the platform and app.
 * A bundle is looked for in Unity's cache first, then in the read-only StreamingAssets folder
 * (read through the application archive as a zip), then in the writable persistent-data folder.
 * Both folders are taken below the Root subfolder. The paths and switches are plain static fields
 * that callers can change before use.
 */
using System;
using System.IO;
using UnityEngine;
using Ionic.Zip;

namespace Albenor.Commons.Bundles
{
    public class BundleFileUtil
    {
        public static string Root = "bundles";

        public static bool UseCache = true;

        public static bool UseStreamingPath = true;

        public static string streamingAssetsPath = Application.streamingAssetsPath;

        public static string persistentDataPath = Application.persistentDataPath;

        private static ZipFile zip = null;

        public static string GetStorableDirectory()
        {
            return persistentDataPath + "/" + Root + "/";
        }

        public static string GetReadOnlyDirectory()
        {
            return streamingAssetsPath + "/" + Root + "/";
        }

        /// <summary>
        /// Asks Unity's cache for the UniqueFullName entry at the version parsed from the
        /// description's hash, so the hash must be a string Hash128.Parse accepts.
        /// </summary>
        public static bool ExistsInCache(BundleDescription description)
        {
            if (Caching.IsVersionCached(description.UniqueFullName, Hash128.Parse(description.Hash)))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Opens the app's data path as a zip on the first call and keeps it for later lookups.
        /// This only works where that path is an archive, as the APK is on Android.
        /// </summary>
        public static ZipFile GetAndroidAPK()
        {
            if (zip == null) zip = new ZipFile(Application.dataPath);
            return zip;
        }

        public static bool ExistsInReadOnlyDirectory(BundleDescription description)
        {
            return ExistsInReadOnlyDirectory(description.UniqueFullName);
        }

        public static bool ExistsInReadOnlyDirectory(string filename)
        {
            // Keeps only the text after the last '!', so a path of the form archive!/inner becomes
            // the entry name /inner. With no '!', LastIndexOf gives -1 and the whole path is kept.
            string entry = Path.Combine(GetReadOnlyDirectory(), filename);
            entry = entry.Substring(entry.LastIndexOf("!") + 1);
            if (GetAndroidAPK().ContainsEntry(entry))
            {
                return true;
            }
            return false;
        }

        public static bool ExistsInStorableDirectory(BundleDescription description)
        {
            return ExistsInStorableDirectory(description.UniqueFullName);
        }

        public static bool ExistsInStorableDirectory(string filename)
        {
            if (File.Exists(Path.Combine(GetStorableDirectory(), filename)))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// UseCache and UseStreamingPath switch off the first two sources, while the storable
        /// folder is always checked, and checked last.
        /// </summary>
        public static bool Exists(BundleDescription description)
        {
            if (UseCache && ExistsInCache(description))
            {
                return true;
            }
            if (UseStreamingPath && ExistsInReadOnlyDirectory(description))
            {
                return true;
            }
            if (ExistsInStorableDirectory(description))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// E.g. "a.b.Game" gives "game". An identifier without dots comes back unchanged and not
        /// lower-cased.
        /// </summary>
        public static string GetApplicationID()
        {
            string fullName = Application.bundleIdentifier;
            if (fullName.LastIndexOf(".") < 0)
                return fullName;

            return fullName.Substring(fullName.LastIndexOf(".") + 1).ToLower();
        }

        public static string GetPlatform()
        {
            return GetPlatform(Application.platform);
        }

        public static string GetPlatform(RuntimePlatform platform)
        {
            switch (platform)
            {
                case RuntimePlatform.Android:
                    return "android";
                case RuntimePlatform.IPhonePlayer:
                    return "ios";
                case RuntimePlatform.OSXWebPlayer:
                case RuntimePlatform.WindowsWebPlayer:
                    return "webplayer";
                case RuntimePlatform.WindowsPlayer:
                case RuntimePlatform.WindowsEditor:
                    return "windows";
                case RuntimePlatform.OSXEditor:
                case RuntimePlatform.OSXPlayer:
                    return "osx";
                default:
                    return "other";
            }
        }

        public static string GetVersion()
        {
            return Application.version;
        }
    }
}
