namespace Jackpot
{
    /// <summary>
    ///     <see cref="IScheduler"/> の状態
    /// </summary>
    public enum SchedulerState
    {
        Working,
        Pause,
        Done
    }
}
