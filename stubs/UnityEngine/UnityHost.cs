// Stand-in for the Unity player's host side (the engine can't be had here): what the Player program and the
// tests use to register scenes and prefabs, run frames and find objects.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace UnityEngine
{
    public static class UnityHost
    {
        /// <summary>Registers the builder of a scene: it creates the scene's GameObjects; Awake/OnEnable wait
        /// until it returns and the serialized references it left null are filled.</summary>
        public static void RegisterScene(string name, Action build) => Engine.RegisterScene(name, build);

        /// <summary>Registers a prefab for Resources.Load and asset bundle loads by that name.</summary>
        public static void RegisterPrefab(string name, Func<GameObject> build) => Engine.RegisterPrefab(name, build);

        /// <summary>The PlayerPrefs file (null: kept in memory only).</summary>
        public static string PrefsPath
        {
            get => PlayerPrefs.Path;
            set => PlayerPrefs.Path = value;
        }

        /// <summary>The device's network, as Application.internetReachability tells it (a local-area network
        /// until a test sets another).</summary>
        public static NetworkReachability Reachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>Raised once a frame before the Update calls.</summary>
        public static event Action Tick
        {
            add => Engine.Tick += value;
            remove => Engine.Tick -= value;
        }

        /// <summary>Runs the action on the main thread at the start of the next frame (any thread may call).</summary>
        public static void Post(Action action) => Engine.Post(action);

        /// <summary>Runs one frame of that length; input (a tap, say) runs in it after the Start calls.</summary>
        public static void Frame(float deltaTime, Action input = null) => Engine.Frame(deltaTime, input);

        /// <summary>Runs frames for that much simulated time (it does not sleep).</summary>
        public static void RunFor(float seconds, float deltaTime = 1f / 30f)
        {
            for (float elapsed = 0f; elapsed < seconds - deltaTime / 2f; elapsed += deltaTime)
                Frame(deltaTime);
        }

        /// <summary>Runs frames until the condition holds, sleeping a little between frames so replies from
        /// other threads can arrive. Gives up (false) once both the simulated and the real time have run
        /// timeoutSeconds.</summary>
        public static bool RunUntil(Func<bool> condition, float timeoutSeconds, float deltaTime = 1f / 30f)
        {
            var clock = Stopwatch.StartNew();
            float elapsed = 0f;
            while (!condition())
            {
                if (elapsed >= timeoutSeconds && clock.Elapsed.TotalSeconds >= timeoutSeconds)
                    return false;
                Frame(deltaTime);
                elapsed += deltaTime;
                Thread.Sleep(2);
            }
            return true;
        }

        /// <summary>Sends OnApplicationPause(paused) and OnApplicationFocus(!paused) to the enabled scripts, as
        /// the device does when the app goes to the background and back.</summary>
        public static void Pause(bool paused)
        {
            Engine.SendApplicationMessage("OnApplicationPause", paused);
            Engine.SendApplicationMessage("OnApplicationFocus", !paused);
        }

        /// <summary>The active object with that name, or the path A/B (a repeated name told apart by its
        /// parent's), across the loaded scenes and DontDestroyOnLoad.</summary>
        public static GameObject Find(string nameOrPath) => Engine.Find(nameOrPath);

        /// <summary>The root objects alive, in order of creation.</summary>
        public static IEnumerable<GameObject> AllObjects => Engine.RootObjects();

        /// <summary>Destroys every object and forgets scenes, builders, coroutines, Tick subscribers,
        /// PlayerPrefs in memory, the download cache, time and the network set, so a test starts fresh.</summary>
        public static void Reset()
        {
            Engine.Reset();
            Caching.ClearCache();
            SceneManagement.SceneManager.ClearEvents();
            PlayerPrefs.Path = null;
            Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        }
    }
}
