// Stand-in for Unity's UnityEngine.Time: simulated time, a fixed 1/60 s step per frame.
namespace UnityEngine
{
    public static class Time
    {
        private const float Step = 1f / 60f;
        private static double _time;
        private static double _unscaledTime;

        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1f;

        internal static void Advance()
        {
            unscaledDeltaTime = Step;
            deltaTime = Step * timeScale;
            _time += (double)Step * timeScale;
            _unscaledTime += Step;
            time = (float)_time;
            unscaledTime = (float)_unscaledTime;
            frameCount++;
        }

        internal static void ResetState()
        {
            _time = _unscaledTime = 0.0;
            time = deltaTime = unscaledTime = unscaledDeltaTime = 0f;
            frameCount = 0;
            timeScale = 1f;
        }
    }
}
