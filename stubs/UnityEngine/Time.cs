// Stand-in for Unity's Time (the engine can't be had here). The clock is simulated: it advances by the
// delta the host gives each frame.
namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }

        public static float deltaTime { get; internal set; }

        public static float unscaledDeltaTime { get; private set; }

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float realtimeSinceStartup { get; private set; }

        public static float timeScale { get; set; } = 1f;

        public static int frameCount { get; private set; }

        internal static void BeginFrame(float delta)
        {
            frameCount++;
            unscaledDeltaTime = delta;
            realtimeSinceStartup += delta;
            deltaTime = delta * timeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            time = deltaTime = unscaledDeltaTime = realtimeSinceStartup = 0f;
            fixedDeltaTime = 0.02f;
            timeScale = 1f;
            frameCount = 0;
        }
    }
}
