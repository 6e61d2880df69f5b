// Stand-in for UnityEngine.Time (Unity engine timing): simulated clocks advanced by the engine loop, one
// frame being 1/60 s of real time; scaled by timeScale; inside a fixed step time and deltaTime are the
// fixed-step values, as in the engine. Never reads the wall clock.
namespace UnityEngine
{
    public static class Time
    {
        internal static double timeExact;
        internal static double unscaledExact;
        internal static double fixedTimeExact;
        internal static float frameDelta;
        internal static bool inFixedStep;
        private static float timeScaleValue = 1f;

        internal static double realtimeExact => unscaledExact;

        public static float time => (float)(inFixedStep ? fixedTimeExact : timeExact);
        public static float deltaTime => inFixedStep ? fixedDeltaTime : frameDelta;
        public static float realtimeSinceStartup => (float)unscaledExact;
        public static int frameCount { get; private set; }
        // Clamped to 0.0001 when set, as the engine does.
        public static float fixedDeltaTime
        {
            get { return fixedDeltaTimeValue; }
            set { fixedDeltaTimeValue = Mathf.Max(value, 0.0001f); }
        }
        private static float fixedDeltaTimeValue = 0.02f;

        public static float timeScale
        {
            get { return timeScaleValue; }
            set { timeScaleValue = value < 0f ? 0f : value; }
        }

        // The unscaled length of a fixed step.
        public static float fixedUnscaledDeltaTime => timeScaleValue > 0f ? fixedDeltaTime / timeScaleValue : fixedDeltaTime;

        internal static void BeginFrame(float realDelta)
        {
            frameCount++;
            unscaledExact += realDelta;
            frameDelta = realDelta * timeScaleValue;
            timeExact += frameDelta;
        }

        internal static void BeginFixedStep(float step)
        {
            fixedTimeExact += step;
            inFixedStep = true;
        }

        internal static void EndFixedStep()
        {
            inFixedStep = false;
        }

        internal static void Reset()
        {
            timeExact = unscaledExact = fixedTimeExact = 0;
            frameDelta = 0f;
            inFixedStep = false;
            frameCount = 0;
            timeScaleValue = 1f;
            fixedDeltaTime = 0.02f;
        }
    }
}
