// Stand-in for Unity's UnityEngine.Debug: log lines "[Log] msg", "[Warning] msg", "[Error] msg" to the
// console and EngineHost.LogSink; an exception's stack goes to the error stream.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        private static readonly object _lock = new object();

        public static void Log(object message) => Write("[Log] " + Text(message));
        public static void LogWarning(object message) => Write("[Warning] " + Text(message));
        public static void LogError(object message) => Write("[Error] " + Text(message));

        public static void LogException(Exception exception)
        {
            Write("[Error] " + exception.GetType().Name + ": " + exception.Message);
            Console.Error.WriteLine(exception);
        }

        private static string Text(object message) => message == null ? "Null" : message.ToString();

        private static void Write(string line)
        {
            lock (_lock)
            {
                Console.Out.WriteLine(line);
                EngineHost.LogSink?.Invoke(line);
            }
        }
    }
}
