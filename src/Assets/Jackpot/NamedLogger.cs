namespace Jackpot
{
    /// <summary>
    ///     名前を付けて <see cref="Logger"/> へ書き出す <see cref="ILogger"/> です。
    /// </summary>
    internal class NamedLogger : ILogger
    {
        private readonly string name;

        internal NamedLogger(string name)
        {
            this.name = name;
        }

        public void Debug(string format, params object[] args)
        {
            Logger.Write(LogLevel.Debug, this.name, format, args);
        }

        public void Info(string format, params object[] args)
        {
            Logger.Write(LogLevel.Info, this.name, format, args);
        }

        public void Warn(string format, params object[] args)
        {
            Logger.Write(LogLevel.Warn, this.name, format, args);
        }

        public void Error(string format, params object[] args)
        {
            Logger.Write(LogLevel.Error, this.name, format, args);
        }
    }
}
