// Stand-in for UnityEngine.Time: the frame clock, advanced by EngineLoop.RunFrame.
namespace UnityEngine
{
    public static class Time
    {
        internal static float s_Time;
        internal static float s_DeltaTime;
        internal static float s_UnscaledTime;
        internal static float s_UnscaledDeltaTime;
        internal static float s_FixedTime;
        internal static int s_FrameCount;
        internal static bool s_InFixedStep;
        static float s_TimeScale = 1f;

        public static float time => s_InFixedStep ? s_FixedTime : s_Time;
        public static float deltaTime => s_InFixedStep ? fixedDeltaTime : s_DeltaTime;
        public static float unscaledTime => s_UnscaledTime;
        public static float unscaledDeltaTime => s_UnscaledDeltaTime;
        /// <summary>
        /// Unity smooths this value across frames; this stub gives the plain unsmoothed deltaTime.
        /// </summary>
        public static float smoothDeltaTime => s_DeltaTime;
        public static float fixedTime => s_FixedTime;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount => s_FrameCount;
        public static float realtimeSinceStartup => EngineLoop.Realtime();
        public static float timeSinceLevelLoad => s_Time - EngineLoop.s_LevelLoadTime;

        public static float timeScale
        {
            get { return s_TimeScale; }
            set { s_TimeScale = value < 0f ? 0f : value; }
        }

        internal static void Reset()
        {
            s_Time = s_DeltaTime = s_UnscaledTime = s_UnscaledDeltaTime = s_FixedTime = 0f;
            s_FrameCount = 0;
            s_InFixedStep = false;
            s_TimeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }
}
