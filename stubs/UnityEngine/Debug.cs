// Stand-in for UnityEngine.Debug (Unity engine): messages go to the console, warnings and errors to standard error; this is a release build.
using System;

namespace UnityEngine
{
    public class Debug
    {
        public static bool isDebugBuild => false;

        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
    }
}
