// Stand-in for Unity's Resources, asset bundles and the download cache (the engine can't be had here): loads
// answer the prefab the host registered under the asset's name (UnityHost.RegisterPrefab), else a blank
// placeholder of the asked type.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    internal static class AssetLoader
    {
        /// <summary>The registered prefab (or its component of that type), else a blank placeholder.</summary>
        internal static Object Load(string name, Type type)
        {
            var prefab = Engine.Prefab(name);
            if (prefab != null)
            {
                if (type.IsInstanceOfType(prefab))
                    return prefab;
                if (typeof(Component).IsAssignableFrom(type))
                    return prefab.GetComponent(type);
            }
            if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
                return null;
            var blank = typeof(ScriptableObject).IsAssignableFrom(type) ? ScriptableObject.CreateInstance(type) : (Object)Serialized.NewInstance(type);
            blank.name = Path.GetFileName(name);
            return blank;
        }
    }

    public static class Resources
    {
        public static Object Load(string path) => AssetLoader.Load(path, typeof(Object));

        /// <summary>The registered prefabs in that folder (named "folder/..."), or their components, of that
        /// type; there are no other assets.</summary>
        public static T[] LoadAll<T>(string path) where T : Object =>
            Engine.PrefabNames.Where(n => n.StartsWith(path.TrimEnd('/') + "/")).Select(n => Engine.Prefab(n))
                .Select(p => p is T found ? found : typeof(Component).IsAssignableFrom(typeof(T)) ? (T)(object)p.GetComponent(typeof(T)) : null)
                .Where(x => x != null).ToArray();

        public static AsyncOperation UnloadUnusedAssets()
        {
            var operation = new AsyncOperation();
            operation.Complete();
            return operation;
        }
    }

    public sealed class AssetBundle : Object
    {
        public static AssetBundle LoadFromFile(string path) => new AssetBundle { name = Path.GetFileName(path) };

        public static AssetBundleCreateRequest LoadFromFileAsync(string path) => new AssetBundleCreateRequest(LoadFromFile(path));

        public Object LoadAsset(string name, Type type) => AssetLoader.Load(name, type == typeof(Object) ? typeof(GameObject) : type);

        /// <summary>Completes on a later frame.</summary>
        public AssetBundleRequest LoadAssetAsync(string name, Type type)
        {
            var request = new AssetBundleRequest { asset = LoadAsset(name, type) };
            int frame = Time.frameCount;
            void Check()
            {
                if (Time.frameCount > frame)
                {
                    Engine.Tick -= Check;
                    request.Complete();
                }
            }
            Engine.Tick += Check;
            return request;
        }

        public void Unload(bool unloadAllLoadedObjects) => m_Destroyed = true;
    }

    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        internal AssetBundleCreateRequest(AssetBundle bundle)
        {
            assetBundle = bundle;
            Complete();
        }

        public AssetBundle assetBundle { get; }
    }

    /// <summary>A manifest of no bundles: each bundle's hash is worked out from its name.</summary>
    public sealed class AssetBundleManifest : Object
    {
        public Hash128 GetAssetBundleHash(string assetBundleName) => Hash128.Compute(assetBundleName ?? "");
    }

    [Serializable]
    public struct Hash128
    {
        readonly ulong m_U64_0;
        readonly ulong m_U64_1;

        public Hash128(ulong u64_0, ulong u64_1)
        {
            m_U64_0 = u64_0;
            m_U64_1 = u64_1;
        }

        public static Hash128 Compute(string data)
        {
            using (var md5 = System.Security.Cryptography.MD5.Create())
            {
                var bytes = md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(data));
                return new Hash128(BitConverter.ToUInt64(bytes, 0), BitConverter.ToUInt64(bytes, 8));
            }
        }

        public override string ToString() => m_U64_0.ToString("x16") + m_U64_1.ToString("x16");
    }

    public struct Cache
    {
        internal Cache(string path)
        {
            this.path = path;
        }

        public string path { get; }
    }

    /// <summary>The download cache: a folder of this run's own, where a file named after its escaped address
    /// counts as that address downloaded (whatever the version).</summary>
    public static class Caching
    {
        static readonly string s_Folder = Path.Combine(Path.GetTempPath(), "unity-standin-cache-" + Environment.ProcessId);

        public static Cache currentCacheForWriting
        {
            get
            {
                Directory.CreateDirectory(s_Folder);
                return new Cache(s_Folder);
            }
        }

        public static bool ClearCache()
        {
            if (Directory.Exists(s_Folder))
                Directory.Delete(s_Folder, true);
            return true;
        }

        public static bool IsVersionCached(string url, Hash128 hash) =>
            File.Exists(Path.Combine(s_Folder, Uri.EscapeDataString(Uri.TryCreate(url, UriKind.Absolute, out var uri) ? uri.AbsoluteUri : url)));
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok
    }

    /// <summary>Logs the events; there is no analytics service.</summary>
    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Debug.Log("Analytics " + customEventName + (eventData == null ? "" : " " + string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value))));
            return AnalyticsResult.Ok;
        }

        public static AnalyticsResult SetUserId(string userId)
        {
            Debug.Log("Analytics user " + userId);
            return AnalyticsResult.Ok;
        }
    }
}
