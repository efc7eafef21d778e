namespace Penguin.View.LivePerformance
{
    /// <summary>
    /// モニタームービーコントロールの種別
    /// </summary>
    public enum MonitorMovieCommandType
    {
        /// <summary>
        /// The four commands match the operations listed for MonitorMovie in EffectCommandType.
        /// </summary>
        Play = 1, //ムービーの再生
        Stop = 2, //ムービーの停止
        Pause = 3, //ムービーの一時停止
        Resume = 4, //ムービーの再生再開
    }
}
