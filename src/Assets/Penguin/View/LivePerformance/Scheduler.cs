/*
 * Runs callbacks at music times. Scheduler keeps TimeoutScheduler workers sorted by time. On each
 * Update it visits them from updateStartIndex until it reaches one whose time is later than the
 * current time. A worker calls its function when time passes its mark, and stops for good if the
 * function returns true. Seek resets every worker, so marks behind the new time do not fire.
 */
using System.Collections.Generic;
using System;

namespace Penguin.View.LivePerformance
{
    public class Scheduler
    {
        private List<TimeoutScheduler> workers = new List<TimeoutScheduler>();
        private int updateStartIndex = 0;

        public void Update(int time)
        {
            // The start index moves to the last visited worker that reports Done, so later updates
            // skip the workers before it.
            var newUpdateStartIndex = updateStartIndex;
            for (var i = updateStartIndex; i < workers.Count; i++) {
                var worker = workers[i];
                if (worker.Time > time)
                    break;

                var updateStarts = worker.Update(time);
                if (updateStarts)
                    newUpdateStartIndex = i;
            }
            updateStartIndex = newUpdateStartIndex;
        }

        public void Seek(int time)
        {
            workers.ForEach(worker => worker.Seek(time));

            // Updating resumes from the first worker later than the seek time; if no worker is
            // later, the index keeps its old value.
            for (var i = 0; i < workers.Count; i++) {
                if (workers[i].Time > time) {
                    updateStartIndex = i;
                    break;
                }
            }
        }
        
        public IScheduler Time(int time, Func<bool> func)
        {
            var s = new TimeoutScheduler(time, func);
            workers.Add(s);
            // The list is re-sorted on each add; List.Sort is not stable, so workers with equal
            // times have no fixed order.
            workers.Sort((a, b) => { return a.Time - b.Time; });
            return s;
        }
    }

    public abstract class SchedulerBase : IScheduler
    {

        protected Func<bool> func;

        public SchedulerBase(Func<bool> func)
        {
            this.func = func;
            this.State = SchedulerState.Working;
        }

        public SchedulerState State { get; private set; }

        public bool Update(int time)
        {
            if (State == SchedulerState.Working)
                Work(time);
            return State == SchedulerState.Done;
        }

        public void Pause()
        {
            State = SchedulerState.Waiting;
        }

        public void Resume()
        {
            State = SchedulerState.Working;
        }

        public void Stop()
        {
            func = null;
            State = SchedulerState.Done;
        }

        public virtual void Seek(int time)
        {
        }

        public abstract void Work(int time);
    }

    public class TimeoutScheduler : SchedulerBase
    {

        protected bool canWork;
        protected bool seeked;
        protected int prevTime;

        public TimeoutScheduler(int time, Func<bool> func) : base(func)
        {
            this.Time = time;
            this.canWork = true;
        }
        public int Time { get; private set; }

        public override void Work(int time)
        {
            if (seeked) {
                this.seeked = false;
                return;
            }

            // Fires when the mark lies between the previous and the current time, so a frame that
            // jumps over the mark still fires it once. For example, prevTime 990, Time 1000 and
            // time 1016 fire it. If func returns false, the worker stays Working, but canWork
            // blocks another call until Seek re-arms it.
            if (canWork && prevTime <= this.Time && this.Time <= time) {
                canWork = false;
                if (func())
                    Stop();
            }
            prevTime = time;
        }

        public override void Seek(int time)
        {
            // The first Work after a seek is skipped. canWork is re-armed only if the mark is
            // still ahead of the seek time.
            this.seeked = true;
            this.canWork = time < this.Time;
            this.prevTime = time;
        }
    }
}
