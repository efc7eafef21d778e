/*
 * Keeps one pending background-music restart job in the static task field. Reset drops any earlier
 * job, then schedules a check that, once the music category has finished playing, waits a
 * configured delay and replays the given cue unless music or live music has started meanwhile.
 * Pause and Stop act on that same stored job, so they do nothing until Reset has scheduled one.
 */
using Jackpot;
using Penguin.DM;
using Penguin.DM.Dbapi;

namespace Penguin.View
{
    /// <summary>
    /// BGM再開用のユーティリティ.
    /// </summary>
    public static class BGMRestarter
    {
        /// <summary>
        /// スケジューラ.
        /// </summary>
        private static IScheduler task;

        /// <summary>
        /// BGM再開.
        /// </summary>
        public static void Reset(SoundCueInfo cueInfo)
        {
            // Finishing the old job first keeps at most one restart job alive, and a null cueInfo
            // therefore just cancels without scheduling a new one.
            if (task != null)
            {
                task.Finish();
                task = null;
            }

            if (cueInfo == null)
            {
                return;
            }

            task = Scheduler.Schedule(0.1f, () =>
            {
                if (SingletonMonoBehaviour<Sound>.Instance.IsPlayEnd(SoundCategory.Music))
                {
                    // The delayed call is not kept in task, so Pause and Stop reach only the outer
                    // scheduled check, not this inner wait.
                    Scheduler.DelayMilliSeconds(
                        Penguin.DM.Dbapi.Constant.LivePrepareMusicRepeatInterval,
                        () =>
                        {
                            // Checked again after the delay because another track may have started
                            // while waiting.
                            if (SingletonMonoBehaviour<Sound>.Instance.IsPlaying(SoundCategory.Music) ||
                                SingletonMonoBehaviour<Sound>.Instance.IsPlaying(SoundCategory.LiveMusic))
                            {
                                return;
                            }
                            SingletonMonoBehaviour<Sound>.Instance.Play(cueInfo);
                        });
                }
            });
        }

        /// <summary>
        /// BGM一時停止.
        /// </summary>
        public static void Pause(bool pause)
        {
            if (task == null)
            {
                return;
            }

            if (pause)
            {
                task.Pause();
            }
            else
            {
                task.Resume();
            }
        }

        /// <summary>
        /// BGM指定停止.
        /// </summary>
        public static void Stop()
        {
            if (task != null)
            {
                task.Finish();
                task = null;
            }
        }
    }
}
