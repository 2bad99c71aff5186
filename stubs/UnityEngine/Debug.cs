using System;

namespace UnityEngine
{
    /// <summary>
    /// Unity's console log, written to the process's console: messages and warnings to standard
    /// output, errors and exceptions to standard error. A null message prints as "Null", as in Unity.
    /// The context object only points Unity's console at an object, so it is not printed.
    /// </summary>
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(Text(message));
        }

        public static void Log(object message, Object context)
        {
            Log(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + Text(message));
        }

        public static void LogWarning(object message, Object context)
        {
            LogWarning(message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + Text(message));
        }

        public static void LogError(object message, Object context)
        {
            LogError(message);
        }

        public static void LogException(Exception exception)
        {
            Console.Error.WriteLine("Exception: " + (exception == null ? "Null" : exception.ToString()));
        }

        public static void LogException(Exception exception, Object context)
        {
            LogException(exception);
        }

        private static string Text(object message)
        {
            if (message == null)
            {
                return "Null";
            }
            Object engineObject = message as Object;
            if (engineObject != null && engineObject == null)
            {
                // A destroyed object prints as null, as in Unity.
                return "null";
            }
            return message.ToString();
        }
    }
}
