// Stand-in for UnityEngine.Screen and UnityEngine.SleepTimeout (Unity engine): a fixed 1280x720 screen.
namespace UnityEngine
{
    public sealed class Screen
    {
        public static int width => 1280;
        public static int height => 720;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }
}
