// Stand-in for the Unity engine's Debug log: messages go to the standard error stream only when the
// environment variable UNITY_LOG is set, so runs and tests stay quiet.
using System;

namespace UnityEngine
{
    public sealed class Debug
    {
        public static void Log(object message)
        {
            Write("Log", message);
        }

        public static void LogWarning(object message)
        {
            Write("Warning", message);
        }

        public static void LogError(object message)
        {
            Write("Error", message);
        }

        static void Write(string kind, object message)
        {
            if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("UNITY_LOG")))
            {
                Console.Error.WriteLine(kind + ": " + message);
            }
        }
    }
}
