namespace Jackpot
{
    /// <summary>
    ///     名前付きのロガーです。<see cref="Logger.Get{T}"/> で取得します。
    /// </summary>
    public interface ILogger
    {
        void Debug(string format, params object[] args);

        void Info(string format, params object[] args);

        void Warn(string format, params object[] args);

        void Error(string format, params object[] args);
    }
}
