// Stand-in for UnityEngine.Time (the Unity engine is not here): frames are stepped by the host at a
// fixed 1/60 s.
namespace UnityEngine
{
    public static class Time
    {
        public const float FrameSeconds = 1f / 60f;
        static float scaledTime, unscaled;
        public static float timeScale { get; set; } = 1f;
        public static float deltaTime { get { return FrameSeconds * timeScale; } }
        public static float unscaledDeltaTime { get { return FrameSeconds; } }
        public static float time { get { return scaledTime; } }
        public static float unscaledTime { get { return unscaled; } }
        public static float realtimeSinceStartup { get { return unscaled; } }
        public static int frameCount { get; private set; }
        internal static float levelLoadTime;

        internal static void Advance()
        {
            frameCount++;
            if (frameCount > 1) { scaledTime += deltaTime; unscaled += FrameSeconds; }
        }
    }
}
