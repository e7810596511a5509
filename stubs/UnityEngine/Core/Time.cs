// Stand-in for the Unity engine (UnityEngine): Time, advanced by the player loop (Engine) one fixed frame at a
// time; scaled time follows timeScale, unscaled time does not.
namespace UnityEngine
{
    public static class Time
    {
        internal static double s_time, s_unscaledTime;

        public static float time => (float)s_time;
        public static float deltaTime { get; private set; }
        public static float unscaledTime => (float)s_unscaledTime;
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount => Engine.frameCount;
        public static float realtimeSinceStartup => (float)s_unscaledTime;

        internal static void Advance(float frameTime)
        {
            deltaTime = frameTime * timeScale;
            unscaledDeltaTime = frameTime;
            s_time += deltaTime;
            s_unscaledTime += frameTime;
        }

        internal static void ResetState()
        {
            s_time = s_unscaledTime = 0;
            deltaTime = unscaledDeltaTime = 0f;
            timeScale = 1f;
        }
    }
}
