// Stand-in for UnityEngine.Debug (Unity is not here): each log is one line on standard error.
using System;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public class Logger
    {
        public bool logEnabled { get; set; } = true;
    }

    public static class Debug
    {
        public static Logger unityLogger { get; } = new Logger();

        private static void Write(LogType type, string message, string stackTrace = "")
        {
            if (!unityLogger.logEnabled) return;
            // Unlike Unity's console, each line starts with its type in lower case, so
            // LogWarning("low") prints "[warning] low" on standard error, and LogException prints
            // "[exception] …".
            Console.Error.WriteLine($"[{type.ToString().ToLowerInvariant()}] {message}");
            Application.Logged(message, stackTrace, type);
        }

        private static string Text(object message) => message?.ToString() ?? "Null";

        public static void Log(object message) => Write(LogType.Log, Text(message));
        public static void LogWarning(object message) => Write(LogType.Warning, Text(message));
        public static void LogError(object message) => Write(LogType.Error, Text(message));
        public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args));
        public static void LogErrorFormat(string format, params object[] args) => Write(LogType.Error, string.Format(format, args));
        /// <summary>One line: the exception and where it was thrown.</summary>
        public static void LogException(Exception exception) =>
            Write(LogType.Exception, $"{exception.GetType().Name}: {exception.Message} {exception.StackTrace?.Split('\n')[0].Trim()}", exception.StackTrace ?? "");
        /// <summary>Nothing to clear on a plain console.</summary>
        public static void ClearDeveloperConsole() { }
    }
}
