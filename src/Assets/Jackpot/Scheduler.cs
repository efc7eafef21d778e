using System;
using System.Collections.Generic;

namespace Jackpot
{
    /// <summary>
    ///     フレーム数や秒数を待ってから処理を実行します。毎フレーム <see cref="JackpotBehaviour"/> が進めます。
    /// </summary>
    public static class Scheduler
    {
        private static readonly List<ScheduledTask> tasks = new List<ScheduledTask>();
        private static readonly List<ScheduledTask> added = new List<ScheduledTask>();
        private static float lastRealtime = -1f;

        /// <summary>次のフレームで実行します。</summary>
        public static IScheduler DelayFrame(Action action)
        {
            return DelayFrame(1, action);
        }

        /// <summary>指定フレーム数の後に実行します。</summary>
        public static IScheduler DelayFrame(int frame, Action action)
        {
            return Add(new ScheduledTask(action, true, frame, false));
        }

        /// <summary>指定秒数の後に実行します。</summary>
        public static IScheduler DelaySeconds(float seconds, Action action)
        {
            return Add(new ScheduledTask(action, false, seconds, false));
        }

        /// <summary>指定ミリ秒の後に実行します。</summary>
        public static IScheduler DelayMilliSeconds(float milliSeconds, Action action)
        {
            return DelaySeconds(milliSeconds / 1000f, action);
        }

        /// <summary>指定秒数ごとに繰り返し実行します。</summary>
        public static IScheduler Schedule(float interval, Action action)
        {
            return Add(new ScheduledTask(action, false, interval, true));
        }

        /// <summary>指定秒数ごとに繰り返し実行します。ignoreTimeScale なら実時間で数えます。</summary>
        public static IScheduler Schedule(float interval, Action action, bool ignoreTimeScale)
        {
            return Add(new ScheduledTask(action, false, interval, true, ignoreTimeScale));
        }

        private static IScheduler Add(ScheduledTask task)
        {
            JackpotBehaviour.Ensure();
            // 登録したフレームでは進めない (次のフレームから数える)
            task.RegisteredFrame = UnityEngine.Time.frameCount;
            added.Add(task);
            return task;
        }

        /// <summary>
        ///     登録済みの処理を1フレーム進めます。
        /// </summary>
        internal static void Update(float deltaTime)
        {
            var realtime = UnityEngine.Time.realtimeSinceStartup;
            var unscaledDeltaTime = lastRealtime < 0f ? deltaTime : realtime - lastRealtime;
            lastRealtime = realtime;
            if (tasks.Count == 0 && added.Count == 0)
            {
                return;
            }
            var frame = UnityEngine.Time.frameCount;
            tasks.AddRange(added.FindAll(task => task.RegisteredFrame < frame));
            added.RemoveAll(task => task.RegisteredFrame < frame);
            var running = new List<ScheduledTask>(tasks);
            tasks.Clear();
            foreach (var task in running)
            {
                bool done;
                try
                {
                    done = task.Tick(deltaTime, unscaledDeltaTime);
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.LogException(e);
                    done = task.State == SchedulerState.Done;
                }
                if (!done)
                {
                    tasks.Add(task);
                }
            }
        }

        /// <summary>
        ///     全ての処理を破棄します。
        /// </summary>
        internal static void Clear()
        {
            tasks.Clear();
            added.Clear();
            lastRealtime = -1f;
        }
    }
}
