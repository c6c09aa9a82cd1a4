// Stand-in for UnityEngine's Time: a deterministic clock the host advances by 1/60 s per frame.
namespace UnityEngine
{
    public static class Time
    {
        // No time scale is used, so scaled and unscaled time are the same clock.
        public static float deltaTime { get { return (float)PlayerLoop.FrameTime; } }
        public static float unscaledDeltaTime { get { return (float)PlayerLoop.FrameTime; } }
        public static float time { get { return (float)PlayerLoop.Now; } }
        public static float unscaledTime { get { return (float)PlayerLoop.Now; } }
        public static float realtimeSinceStartup { get { return (float)PlayerLoop.Now; } }
        public static float timeSinceLevelLoad { get { return (float)(PlayerLoop.Now - PlayerLoop.s_LevelLoadTime); } }
        public static float fixedDeltaTime { get { return 0.02f; } }
        public static int frameCount { get { return PlayerLoop.s_Frame; } }
    }
}
