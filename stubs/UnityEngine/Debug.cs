// Stand-in for Unity's Debug class: Unity is not on these machines, so each call writes its message to the console.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.Error.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine(message);
        }

        public static void LogException(Exception exception)
        {
            // ToString holds the message and the stack trace.
            Console.Error.WriteLine(exception);
        }
    }
}
