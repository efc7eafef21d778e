namespace Jackpot
{
    /// <summary>
    ///     <see cref="Scheduler"/> に登録された1つの処理です。
    /// </summary>
    public interface IScheduler
    {
        SchedulerState State { get; }

        /// <summary>処理を実行せずに終了します。</summary>
        void Finish();

        /// <summary>処理をすぐに実行して終了します。</summary>
        void FinishWithAction();

        void Pause();

        void Resume();
    }
}
