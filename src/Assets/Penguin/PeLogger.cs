namespace Penguin
{
    /// <summary>
    ///     Penguin のログ出力 (エラー、アサート、致命的エラー)
    /// </summary>
    public static class PeLogger
    {
        public static void Error(string format, params object[] args)
        {
            UnityEngine.Debug.LogError(Format(format, args));
        }

        public static void Fatal(string format, params object[] args)
        {
            UnityEngine.Debug.LogError("[FATAL] " + Format(format, args));
        }

        /// <summary>
        ///     条件が成り立たないときにエラーを出力します。
        /// </summary>
        public static void Assert(bool condition, string format, params object[] args)
        {
            if (!condition)
            {
                UnityEngine.Debug.LogError("Assertion failed: " + Format(format, args));
            }
        }

        private static string Format(string format, object[] args)
        {
            return args == null || args.Length == 0 ? format : string.Format(format, args);
        }
    }
}
