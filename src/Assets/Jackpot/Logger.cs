using System;

namespace Jackpot
{
    /// <summary>
    ///     ロガーの取得と出力レベルの設定を行います。
    /// </summary>
    public static class Logger
    {
        public static LogLevel Level { get; private set; }

        public static void SetLogLevel(LogLevel level)
        {
            Level = level;
        }

        public static ILogger Get<T>()
        {
            return Get(typeof(T));
        }

        public static ILogger Get(Type type)
        {
            return Get(type.Name);
        }

        public static ILogger Get(string name)
        {
            return new NamedLogger(name);
        }

        internal static void Write(LogLevel level, string name, string format, object[] args)
        {
            if (level < Level || Level == LogLevel.Off)
            {
                return;
            }
            var message = string.Format("[{0}] {1}", name, args == null || args.Length == 0 ? format : string.Format(format, args));
            switch (level)
            {
                case LogLevel.Warn:
                    UnityEngine.Debug.LogWarning(message);
                    break;
                case LogLevel.Error:
                    UnityEngine.Debug.LogError(message);
                    break;
                default:
                    UnityEngine.Debug.Log(message);
                    break;
            }
        }
    }
}
