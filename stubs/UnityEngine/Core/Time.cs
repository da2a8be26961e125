// Stand-in for Unity's Time: simulated time advanced by Engine.Step.
namespace UnityEngine
{
    public static class Time
    {
        static float s_timeScale = 1f;
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// This is simulated time here, not wall-clock time as in Unity.
        /// </summary>
        public static float realtimeSinceStartup => unscaledTime;
        public static float timeSinceLevelLoad { get; internal set; }
        public static int frameCount { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale
        {
            get => s_timeScale;
            set => s_timeScale = value < 0f ? 0f : value;
        }

        internal static void Advance(float seconds)
        {
            frameCount++;
            unscaledDeltaTime = seconds;
            // Unlike Unity, this stub does not cap deltaTime by maximumDeltaTime.
            deltaTime = seconds * s_timeScale;
            unscaledTime += seconds;
            time += deltaTime;
            timeSinceLevelLoad += deltaTime;
        }

        internal static void Clear()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = timeSinceLevelLoad = 0f;
            frameCount = 0;
            s_timeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }
}
