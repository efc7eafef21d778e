namespace Jackpot
{
    /// <summary>
    ///     ログの出力レベル。設定したレベル以上のログだけが出力されます。
    /// </summary>
    public enum LogLevel
    {
        Debug,
        Info,
        Warn,
        Error,
        Off
    }
}
