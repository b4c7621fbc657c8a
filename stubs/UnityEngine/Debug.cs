// Stand-in for the Unity engine's Debug and its Logger: log lines go to the console.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's console, messages go to standard output and errors and exceptions to standard
    /// error, each with a text prefix; this Logger offers only Log.
    /// </summary>
    public class Logger
    {
        public void Log(object message)
        {
            Debug.Log(message);
        }
    }

    public static class Debug
    {
        private static readonly Logger _logger = new Logger();

        /// <summary>
        /// The default logger, which logs as Debug.Log does.
        /// </summary>
        public static Logger logger
        {
            get { return _logger; }
        }

        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogFormat(string format, params object[] args)
        {
            Log(string.Format(format, args));
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }

        public static void LogWarningFormat(string format, params object[] args)
        {
            LogWarning(string.Format(format, args));
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + message);
        }

        public static void LogErrorFormat(string format, params object[] args)
        {
            LogError(string.Format(format, args));
        }

        public static void LogException(Exception exception)
        {
            Console.Error.WriteLine("Exception: " + exception);
        }
    }
}
