// Stand-in for UnityEngine.Time (Unity engine): the clock of StandIn.Engine's frames, 1/50 s each (times timeScale for scaled time).
namespace UnityEngine
{
    public class Time
    {
        internal const float step = 0.02f;
        // Kept in double so that many small steps add up exactly enough.
        internal static double scaledClock, unscaledClock;
        internal static float frameDelta = step;
        internal static bool inFixedStep;

        // Inside FixedUpdate it is the fixed step, as in Unity.
        public static float deltaTime => inFixedStep ? fixedDeltaTime : frameDelta;
        public static float fixedDeltaTime => step;
        public static float smoothDeltaTime => frameDelta;
        public static float unscaledDeltaTime => step;
        public static float time => (float)scaledClock;
        public static float realtimeSinceStartup => (float)unscaledClock;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
    }
}
