// Stand-in for Unity's UnityEngine.Time: simulated time, a fixed 1/60 s step per frame.
namespace UnityEngine
{
    public static class Time
    {
        private const float Step = 1f / 60f;
        private static double _time;

        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1f;

        internal static void Advance()
        {
            deltaTime = Step * timeScale;
            _time += (double)Step * timeScale;
            time = (float)_time;
            frameCount++;
        }

        internal static void ResetState()
        {
            _time = 0.0;
            time = deltaTime = 0f;
            frameCount = 0;
            timeScale = 1f;
        }
    }
}
