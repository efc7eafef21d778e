namespace Jackpot
{
    /// <summary>
    ///     1件のログの記録 (レベル、出力元、内容)
    /// </summary>
    public class LoggerReport
    {
        public LoggerReport(LogLevel level, string callerName, string message)
        {
            this.Level = level;
            this.CallerName = callerName;
            this.Message = message;
        }

        public LogLevel Level { get; private set; }

        public string CallerName { get; private set; }

        public string Message { get; private set; }
    }
}
