using System;

namespace Jackpot
{
    /// <summary>
    ///     <see cref="Scheduler"/> が実行する1つの処理 (フレーム数または秒数の待ち、繰り返しあり/なし)
    /// </summary>
    internal class ScheduledTask : IScheduler
    {
        private readonly Action action;
        private readonly bool byFrame;
        private readonly bool repeat;
        private readonly float interval;
        private readonly bool ignoreTimeScale;
        private float remaining;

        internal ScheduledTask(Action action, bool byFrame, float interval, bool repeat, bool ignoreTimeScale = false)
        {
            this.action = action;
            this.byFrame = byFrame;
            this.ignoreTimeScale = ignoreTimeScale;
            this.interval = interval;
            this.repeat = repeat;
            this.remaining = interval;
            this.State = SchedulerState.Working;
        }

        public SchedulerState State { get; private set; }

        /// <summary>登録したフレーム</summary>
        internal int RegisteredFrame { get; set; }

        public void Finish()
        {
            this.State = SchedulerState.Done;
        }

        public void FinishWithAction()
        {
            if (this.State == SchedulerState.Done)
            {
                return;
            }
            this.State = SchedulerState.Done;
            this.Invoke();
        }

        public void Pause()
        {
            if (this.State == SchedulerState.Working)
            {
                this.State = SchedulerState.Pause;
            }
        }

        public void Resume()
        {
            if (this.State == SchedulerState.Pause)
            {
                this.State = SchedulerState.Working;
            }
        }

        /// <summary>
        ///     1フレーム進めます。終了したら true を返します。
        /// </summary>
        internal bool Tick(float scaledDeltaTime, float unscaledDeltaTime)
        {
            var deltaTime = this.ignoreTimeScale ? unscaledDeltaTime : scaledDeltaTime;
            if (this.State == SchedulerState.Done)
            {
                return true;
            }
            if (this.State == SchedulerState.Pause)
            {
                return false;
            }
            this.remaining -= this.byFrame ? 1f : deltaTime;
            if (this.remaining > 0f)
            {
                return false;
            }
            if (this.repeat)
            {
                this.remaining += this.interval > 0f ? this.interval : deltaTime;
                if (this.remaining <= 0f)
                {
                    this.remaining = this.interval;
                }
            }
            else
            {
                this.State = SchedulerState.Done;
            }
            this.Invoke();
            return this.State == SchedulerState.Done;
        }

        private void Invoke()
        {
            if (this.action != null)
            {
                this.action();
            }
        }
    }
}
