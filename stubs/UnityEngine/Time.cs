// Stand-in for the Unity engine's Time: the frame's scaled and unscaled durations and clocks, which
// EngineHost.Frame advances.
namespace UnityEngine
{
    public class Time
    {
        static float s_TimeScale = 1f;

        public static float deltaTime { get; private set; }

        public static float time { get; private set; }

        public static float unscaledDeltaTime { get; private set; }

        /// <summary>
        /// Grows only by each frame's dt in Advance, unlike Unity, whose value follows the real
        /// clock.
        /// </summary>
        public static float realtimeSinceStartup { get; private set; }

        public static int frameCount { get; private set; }

        public static float timeScale
        {
            get { return s_TimeScale; }
            set { s_TimeScale = value; }
        }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            realtimeSinceStartup += dt;
            deltaTime = dt * s_TimeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            s_TimeScale = 1f;
            deltaTime = 0f;
            time = 0f;
            unscaledDeltaTime = 0f;
            realtimeSinceStartup = 0f;
            frameCount = 0;
        }
    }
}
