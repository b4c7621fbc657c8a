// Stand-in for the Unity engine's Application: the player's folders, platform and version, and
// level loads. The data folder is the Assets folder that ships with the main code; the writable
// folder is a setting (ALBENOR_PERSISTENT_DATA_PATH), by default a folder of the user's own.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        OSXWebPlayer = 3,
        WindowsWebPlayer = 5,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13
    }

    public static class Application
    {
        public const string PersistentDataPathSetting = "ALBENOR_PERSISTENT_DATA_PATH";

        private static string _dataPath;

        public static bool isPlaying
        {
            get { return true; }
        }

        public static bool isEditor
        {
            get { return false; }
        }

        public static string version
        {
            get { return "1.0"; }
        }

        public static string bundleIdentifier
        {
            get { return "com.albenor.client"; }
        }

        public static RuntimePlatform platform
        {
            get
            {
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                {
                    return RuntimePlatform.WindowsPlayer;
                }
                if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
                {
                    return RuntimePlatform.OSXPlayer;
                }
                return RuntimePlatform.LinuxPlayer;
            }
        }

        /// <summary>
        /// Albenor/Assets, found upwards from the program's folder or the working folder.
        /// </summary>
        public static string dataPath
        {
            get
            {
                if (_dataPath == null)
                {
                    _dataPath = FindAssets(AppContext.BaseDirectory) ?? FindAssets(Directory.GetCurrentDirectory());
                }
                return _dataPath;
            }
        }

        private static string FindAssets(string from)
        {
            for (DirectoryInfo dir = new DirectoryInfo(from); dir != null; dir = dir.Parent)
            {
                string assets = Path.Combine(dir.FullName, "Albenor", "Assets");
                if (Directory.Exists(assets))
                {
                    return assets.Replace("\\", "/");
                }
            }
            return null;
        }

        public static string streamingAssetsPath
        {
            get { return dataPath + "/StreamingAssets"; }
        }

        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable(PersistentDataPathSetting);
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "Albenor");
                }
                Directory.CreateDirectory(path);
                return path.Replace("\\", "/");
            }
        }

        /// <summary>
        /// Scenes are not written for the stand-in, so a level load completes at once; a level
        /// loads only when a loaded asset bundle holds "name.unity", and otherwise gives none.
        /// </summary>
        public static AsyncOperation LoadLevelAsync(string name)
        {
            if (!AssetBundle.HoldsScene(name))
            {
                Debug.LogError("The level '" + name + "' is in no loaded asset bundle.");
                return null;
            }
            AsyncOperation operation = new AsyncOperation();
            operation.progress = 1f;
            operation.isDone = true;
            return operation;
        }

        public static AsyncOperation LoadLevelAdditiveAsync(string name)
        {
            return LoadLevelAsync(name);
        }
    }
}
