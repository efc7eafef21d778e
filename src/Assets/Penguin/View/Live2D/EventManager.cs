/*
 * Drives a Live2D idol's scripted event groups frame by frame and falls back to a waiting group
 * when a one-shot group finishes. The owner assigns a waiting group and an optional move-back
 * motion, then calls Play, Reset, ResetMotion or EndSeek. It calls Update once per frame. Each
 * assignment to the current group goes through one binding that resets the clock, the seek flag,
 * lip sync and scaling. Update fires each event whose time falls inside the frame's slice of group
 * time. When a non-endless group ends, Update can schedule the move-back motion to run five
 * seconds later if the model is away from its normal position.
 */
using System;
using Jackpot;
using UnityEngine;

namespace Penguin.View.Live2D
{
    public class EventManager
    {
        public event Action OnMotionEnd;

        /// <summary>
        /// MoveValue at or above this, less Epsilon, counts as the near position. For example, 30
        /// is near, 0 is normal, and 15 is neither, so IsMoving is true.
        /// </summary>
        private static readonly float NearThreshold = 30f;
        private static readonly float Epsilon = 0.00001f;
        private static readonly float MoveBackDelayTime = 5f;

        // 待機イベント
        private EventGroup waitingEventGroup;
        // 戻りモーション
        private MotionEvent movingBackEvent;

        /// <summary>
        /// Pending delayed move-back, kept so that StopScheduler can cancel it before a new motion
        /// starts.
        /// </summary>
        private IScheduler scheduler;

        // 現在のイベント
        private BindableObject<EventGroup> currentEventGroup;

        /// <summary>
        /// Seconds elapsed in the current group. It is set back to 0 whenever the group is
        /// reassigned.
        /// </summary>
        private float time;
        /// <summary>
        /// Set once an endless group has been seeked. After that, Update stops firing that group's
        /// events but still checks its end time.
        /// </summary>
        private bool isSeekEnded;

        public Animation Animation { get; private set; }
        public Voice Voice { get; private set; }
        public bool TapEventEnabled { get; set; }
        public bool IsPlayingAnyMotion { get; set; }
        /// <summary>
        /// Time.frameCount at the last reset. IdolModel compares it with a loaded group's
        /// LoadFrameCount and drops groups that finished loading before a reset.
        /// </summary>
        public int ResetFrameCount { get; private set; }

        public bool IsMoving
        {
            get { return !InNearPosition && !InNormalPosition; }
        }

        public bool InNearPosition
        {
            get { return Animation.MoveValue >= NearThreshold - Epsilon; }
        }

        private bool InNormalPosition
        {
            get { return Animation.MoveValue <= Epsilon; }
        }

        private bool IsScaling
        {
            get { return Animation.ScaleValue >= Epsilon; }
        }

        public EventManager(Animation animation, Voice voice)
        {
            Voice = voice;
            Animation = animation;

            TapEventEnabled = true;

            IsPlayingAnyMotion = false;

            ResetFrameCount = Time.frameCount;

            currentEventGroup = new BindableObject<EventGroup>();
            // A policy that always returns true makes every assignment count as a change.
            // Reassigning the same group therefore still restarts it from time 0.
            currentEventGroup.SetChangesPolicy((x, y) => true);
            currentEventGroup.Bind((s, e) =>
            {
                time = 0;
                isSeekEnded = false;

                Voice.SetMouthAnimationEnabled(true);
                Voice.SetMouthSizeRatio(1f);

                Animation.ResetScaling();

                // The scaling has just been reset, so any remaining scale outside the near
                // position is logged as an error.
                if (IsScaling && !InNearPosition)
                {
                    PeLogger.Error("Live2D is being scaled while not in near position");
                }

                // A null group means nothing is playing, so taps are re-enabled.
                if (e.NewValue == null)
                {
                    TapEventEnabled = true;
                    IsPlayingAnyMotion = false;
                }
            });
        }

        public void SetWaiting(EventGroup eventGroup)
        {
            waitingEventGroup = eventGroup;
            // Only starts the waiting group if nothing is playing, so it never interrupts a
            // running group.
            if (currentEventGroup.Value == null)
            {
                currentEventGroup.Value = eventGroup;
            }
        }

        public void SetMovingBack(MotionEvent motionEvent)
        {
            movingBackEvent = motionEvent;
        }

        public void Play(EventGroup eventGroup)
        {
            currentEventGroup.Value = eventGroup;
        }

        public void Reset()
        {
            ResetFrameCount = Time.frameCount;
            currentEventGroup.Value = null;
        }

        public void ResetMotion()
        {
            TapEventEnabled = true;
            IsPlayingAnyMotion = false;

            ResetFrameCount = Time.frameCount;
            currentEventGroup.Value = waitingEventGroup;
        }

        public void StopScheduler()
        {
            if (scheduler != null)
            {
                scheduler.Finish();
                scheduler = null;
            }
        }

        public void EndSeek()
        {
            if (currentEventGroup.Value == null)
            {
                return;
            }

            // An endless group cannot jump to its end. Instead, every motion event not yet reached
            // is run immediately at the current time, and isSeekEnded stops Update from firing
            // those events again.
            if (currentEventGroup.Value.IsEndless)
            {
                foreach (var e in currentEventGroup.Value.Events)
                {
                    var anime = e as MotionEvent;
                    if (time < e.Time && anime != null)
                    {
                        e.Excute(this, time);
                    }
                }

                isSeekEnded = true;
            }
            else
            {
                // A finite group skips to its end and hands control back to the waiting group.
                // OnMotionEnd is raised directly because Update will no longer see this group end.
                time = currentEventGroup.Value.EndTime;

                TapEventEnabled = true;
                IsPlayingAnyMotion = false;

                currentEventGroup.Value = waitingEventGroup;

                OnMotionEnd.NullSafeInvoke();
            }
        }

        public void Update()
        {
            // Init
            var isStart = time <= 0;
            if (isStart)
            {
                // モーション再生開始フレーム
                Animation.MonitoringInitializeMotion();
            }

            // Update Time
            var beforeTime = time;
            time += Time.deltaTime;

            if (currentEventGroup.Value != null)
            {
                if (!isSeekEnded)
                {
                    // Event
                    foreach (var e in currentEventGroup.Value.Events)
                    {
                        // Half-open window from the last frame's time. For example, beforeTime
                        // 0.98 and a delta of 0.04 give time 1.02, so an event at 1.0 fires
                        // exactly once, and an event at 0 fires on the first frame.
                        if (beforeTime <= e.Time && e.Time < time)
                        {
                            e.Excute(this, time);
                        }
                    }

                    if (isStart)
                    {
                        // モーション再生開始フレームの前のフレームと値が違ったらモーションが再生されたとみなす
                        Animation.OnChangeInitializeMotion();
                    }
                }

                // 終了したか
                if (time >= currentEventGroup.Value.EndTime)
                {
                    // IsPlayingAnyMotion is cleared here, so OnMotionEnd fires once per group even
                    // though an endless group keeps passing this check on later frames.
                    if (IsPlayingAnyMotion)
                    {
                        OnMotionEnd.NullSafeInvoke();

                        IsPlayingAnyMotion = false;
                    }

                    if (!currentEventGroup.Value.IsEndless)
                    {
                        TapEventEnabled = true;
                        // Switching to the waiting group resets time to 0 through the binding
                        // before the move-back is scheduled.
                        currentEventGroup.Value = waitingEventGroup;

                        StopScheduler();

                        // 待機モーションに戻ってから
                        if (!InNormalPosition)
                        {
                            if (movingBackEvent == null)
                            {
                                PeLogger.Error("No moving back motion found but idol is in near position.");
                                return;
                            }

                            scheduler = Scheduler.DelaySeconds(MoveBackDelayTime, () =>
                            {
                                // Checked again because the move-back event may be cleared during
                                // the delay.
                                if (movingBackEvent == null)
                                {
                                    return;
                                }
                                movingBackEvent.Excute(this, 0);
                            });
                        }
                    }
                }
            }
        }
    }
}
