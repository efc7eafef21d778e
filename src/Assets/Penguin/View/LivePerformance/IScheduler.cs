/*
 * Scheduler control and state; SchedulerState runs Waiting, Working, Done, and Waiting, at 0, is
 * the default.
 */
namespace Penguin.View.LivePerformance
{
    public enum SchedulerState
    {
        Waiting, // 開始待ち
        Working, // 実行中
        Done // 終了済
    }

    public interface IScheduler
    {
        SchedulerState State { get; }

        void Pause();

        void Resume();

        void Stop();
    }
}
