// Stand-in for Unity's Application, PlayerPrefs and Screen (the engine can't be had here).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        LinuxPlayer = 13
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        static string s_PersistentDataPath;

        /// <summary>
        /// Always LinuxPlayer here, whatever machine the host runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;

        public static NetworkReachability internetReachability => UnityHost.Reachability;

        /// <summary>
        /// Fixed here; Unity gives the version set in the player settings.
        /// </summary>
        public static string version => "1.0";

        public static string persistentDataPath
        {
            get
            {
                if (s_PersistentDataPath == null)
                {
                    // One folder under the temp path is shared by every run; Unity uses a
                    // per-company, per-product folder.
                    s_PersistentDataPath = Path.Combine(Path.GetTempPath(), "unity-standin-persistent");
                    Directory.CreateDirectory(s_PersistentDataPath);
                }
                return s_PersistentDataPath;
            }
        }

        /// <summary>The StreamingAssets folder beside the program (nothing is shipped in it here).</summary>
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

        /// <summary>
        /// Only logs; Unity opens the address.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);

        /// <summary>Logs the call; the host decides when the program ends.</summary>
        public static void Quit()
        {
            Debug.Log("Application.Quit");
            Engine.SendApplicationMessage("OnApplicationQuit", null);
        }
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, string> s_Values = new Dictionary<string, string>();
        static string s_Path;

        /// <summary>The file the prefs are kept in (null: memory only). Setting it loads the file.</summary>
        internal static string Path
        {
            get => s_Path;
            set
            {
                lock (s_Values)
                {
                    s_Path = value;
                    s_Values.Clear();
                    if (value != null && File.Exists(value) && new FileInfo(value).Length > 0)
                        foreach (var pair in JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(value)))
                            s_Values[pair.Key] = pair.Value;
                }
            }
        }

        static void Set(string key, string value)
        {
            lock (s_Values)
            {
                s_Values[key] = value;
                // Writes the file on every change; Unity writes only on Save and at quit.
                Save();
            }
        }

        static string Get(string key, char kind)
        {
            lock (s_Values)
                return s_Values.TryGetValue(key, out var v) && v.Length > 0 && v[0] == kind ? v.Substring(1) : null;
        }

        public static void SetInt(string key, int value) => Set(key, "i" + value.ToString(CultureInfo.InvariantCulture));

        public static int GetInt(string key, int defaultValue) => Get(key, 'i') is string s ? int.Parse(s, CultureInfo.InvariantCulture) : defaultValue;

        public static void SetFloat(string key, float value) => Set(key, "f" + value.ToString("R", CultureInfo.InvariantCulture));

        public static float GetFloat(string key, float defaultValue) => Get(key, 'f') is string s ? float.Parse(s, CultureInfo.InvariantCulture) : defaultValue;

        public static void SetString(string key, string value) => Set(key, "s" + value);

        public static string GetString(string key) => GetString(key, "");

        public static string GetString(string key, string defaultValue) => Get(key, 's') ?? defaultValue;

        public static bool HasKey(string key)
        {
            lock (s_Values)
                return s_Values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            lock (s_Values)
            {
                s_Values.Remove(key);
                Save();
            }
        }

        public static void DeleteAll()
        {
            lock (s_Values)
            {
                s_Values.Clear();
                Save();
            }
        }

        public static void Save()
        {
            lock (s_Values)
                if (s_Path != null)
                    File.WriteAllText(s_Path, JsonSerializer.Serialize(s_Values));
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Settable here and starting at 1280 by 720; Unity's are read-only and follow the window.
        /// </summary>
        public static int width { get; set; } = 1280;

        public static int height { get; set; } = 720;
    }
}
