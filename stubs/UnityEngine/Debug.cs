// Stands in for Unity's UnityEngine.Debug: prints one line per message to the host's log sink and raises
// Application.logMessageReceived. With Debug.logger.logEnabled off, plain logs and warnings are dropped;
// errors and exceptions are still shown.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        private static readonly DebugLogger debugLogger = new DebugLogger();

        public static ILogger logger
        {
            get { return debugLogger; }
        }

        public static bool isDebugBuild
        {
            get { return true; }
        }

        public static void Log(object message)
        {
            Write(LogType.Log, message);
        }

        public static void Log(object message, Object context)
        {
            Write(LogType.Log, message);
        }

        public static void LogWarning(object message)
        {
            Write(LogType.Warning, message);
        }

        public static void LogWarning(object message, Object context)
        {
            Write(LogType.Warning, message);
        }

        public static void LogError(object message)
        {
            Write(LogType.Error, message);
        }

        public static void LogError(object message, Object context)
        {
            Write(LogType.Error, message);
        }

        public static void LogException(Exception exception)
        {
            string text = exception.GetType().FullName + ": " + exception.Message;
            string trace = exception.StackTrace ?? string.Empty;
            string firstFrame = trace.Split('\n')[0].Trim();
            EngineHost.Emit("Exception: " + text + (firstFrame.Length > 0 ? " | " + firstFrame : string.Empty));
            Application.RaiseLog(text, trace, LogType.Exception);
        }

        public static void LogException(Exception exception, Object context)
        {
            LogException(exception);
        }

        private static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            if (debugLogger.logEnabled || type == LogType.Error)
            {
                string prefix = type == LogType.Log ? string.Empty : type + ": ";
                EngineHost.Emit(prefix + text.Replace("\r", string.Empty).Replace("\n", " \\n "));
            }
            Application.RaiseLog(text, string.Empty, type);
        }
    }
}
