// Stand-in for Unity's UnityEngine.Time: virtual time advanced by the stand-in player loop
// (UnityHost.Frame adds a fixed frame step); nothing reads the wall clock.
namespace UnityEngine
{
    public static class Time
    {
        internal const float DefaultFixedDeltaTime = 0.02f;

        // Kept in double so that long runs stay exact enough; exposed as float like Unity.
        internal static double s_time, s_unscaledTime, s_fixedTime, s_fixedUnscaledTime, s_levelLoadTime;
        internal static float s_deltaTime, s_unscaledDeltaTime;
        internal static int s_frameCount;
        internal static bool s_inFixedStep;
        static float s_timeScale = 1f;
        static float s_fixedDeltaTime = DefaultFixedDeltaTime;

        internal static void ResetAll()
        {
            s_time = s_unscaledTime = s_fixedTime = s_fixedUnscaledTime = s_levelLoadTime = 0;
            s_deltaTime = s_unscaledDeltaTime = 0f;
            s_frameCount = 0;
            s_inFixedStep = false;
            s_timeScale = 1f;
            s_fixedDeltaTime = DefaultFixedDeltaTime;
            maximumDeltaTime = 0.3333333f;
            captureFramerate = 0;
        }
        public static float deltaTime => s_inFixedStep ? s_fixedDeltaTime : s_deltaTime;
        public static double unscaledTimeAsDouble => s_unscaledTime;
        public static float unscaledDeltaTime => s_inFixedStep ? s_fixedDeltaTime : s_unscaledDeltaTime;
        public static int frameCount => s_frameCount;
        public static float maximumDeltaTime { get; set; } = 0.3333333f;
        public static int captureFramerate { get; set; }

        public static float timeScale
        {
            get => s_timeScale;
            set => s_timeScale = value < 0f ? 0f : value;
        }

        public static float fixedDeltaTime
        {
            get => s_fixedDeltaTime;
            set => s_fixedDeltaTime = value <= 0.0001f ? 0.0001f : value;
        }
    }
}
