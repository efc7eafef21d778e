/*
 * Lets the user tune the note timing offset by ear and eye. A preview music cue and an animation
 * start together, or one of them is delayed by NoteTimingScale milliseconds per step, depending on
 * the sign of resultTiming. Setup receives the LiveSettings object owned by the calling dialog and
 * a close callback, and it instantiates the animation. OnOpen stashes the music already playing,
 * and OnClose stops the preview, replays that music and runs the callback. The plus, minus and
 * custom buttons change resultTiming and restart the preview through UpdateTiming, and OnYes
 * writes the result into the shared LiveSettings.
 */
using System;
using Jackpot;
using Jigbox.Components;
using Penguin.DM;
using Penguin.DM.Dbapi;
using Penguin.DM.Mutable;
using Penguin.Extends;
using Penguin.View.Common.Dialog;
using UnityEngine;

namespace Penguin.View.Settings
{
    public class LiveSettingsTimingDialogItem : CommonDialogItemBase
    {
        [SerializeField]
        private RectTransform iconParent;

        [SerializeField]
        private TextView progressText;

        [SerializeField]
        private SimpleButton plusButton;

        [SerializeField]
        private SimpleButton minusButton;

        [SerializeField]
        private GameObject timingAnimationPrefab;

        public static readonly string LiveSettingsKey = "LiveSettingsKey";

        public static readonly string OnCloseKey = "OnCloseTimingDialogKey";

        private LiveSettings liveSettings;

        /// <summary>
        /// Music that was playing when the dialog opened. OnClose replays it if there was any.
        /// </summary>
        private SoundCueInfo musicStash;

        private Action onClose;

        /// <summary>
        /// The timing being previewed. Among the methods here, only OnYes writes it back into
        /// liveSettings.
        /// </summary>
        private int resultTiming;

        /// <summary>
        /// Id of the current preview playback. It starts at uint.MaxValue, and UpdateTiming passes
        /// it to Stop even before anything has been played.
        /// </summary>
        private uint musicPlaybackId = uint.MaxValue;

        private GameObject timingAnimator;

        /// <summary>
        /// The pending delayed step of the preview. It is finished before a new preview starts and
        /// when the dialog closes.
        /// </summary>
        private IScheduler timingScheduler;

        public override string Title
        {
            get
            {
                return Penguin.DM.LiveSettingsDM.TimingDialogTitle;
            }
        }

        public override Penguin.View.Common.Dialog.CommonDialog.DialogAttribute Attribute
        {
            get
            {
                return Penguin.View.Common.Dialog.CommonDialog.DialogAttribute.YesButton | Penguin.View.Common.Dialog.CommonDialog.DialogAttribute.NoButton | Penguin.View.Common.Dialog.CommonDialog.DialogAttribute.HorizonLarge | Penguin.View.Common.Dialog.CommonDialog.DialogAttribute.WhiteCustomButton;
            }
        }

        public override string NoButtonText
        {
            get
            {
                return SettingsDM.GetSettingsTimimgApplyNo();
            }
        }

        public override string YesButtonText
        {
            get
            {
                return SettingsDM.GetSettingsTimimgApplyYes();
            }
        }

        public override string WhiteCustomButtonText
        {
            get
            {
                return SettingsDM.GetSettingsTimimgApplyCustom();
            }
        }

        public static IMemory CreateParameter(LiveSettings liveSettings, Action onClose)
        {
            Memory memory = new Memory();
            memory.Set(LiveSettingsKey, liveSettings);
            memory.Set(OnCloseKey, onClose);
            return memory;
        }

        public override void OnYes()
        {
            // Writes into the object owned by the calling dialog; storing it is left to that
            // dialog.
            liveSettings.NoteTiming = resultTiming;
            base.OnYes();
        }

        public override void OnWhiteCustom()
        {
            SingletonMonoBehaviour<global::Penguin.Sound>.Instance.Play(YesButtonSE);
            // Takes the timing from GetDeviceTapTiming and previews it. Unlike the plus and minus
            // buttons, this path applies no clamping.
            resultTiming = Penguin.DM.LiveSettingsDM.GetDeviceTapTiming();
            UpdateTiming();
        }

        public override void OnClose()
        {
            // The pending delayed step is ended first, so the Stop below uses whatever
            // musicPlaybackId that step leaves behind.
            if (timingScheduler != null && timingScheduler.State != SchedulerState.Done)
            {
                timingScheduler.FinishWithAction();
            }
            SingletonMonoBehaviour<global::Penguin.Sound>.Instance.Stop(musicPlaybackId, false);
            if (musicStash != null)
            {
                SingletonMonoBehaviour<global::Penguin.Sound>.Instance.Play(musicStash);
            }
            onClose.NullSafeInvoke();
        }

        public override void OnOpen()
        {
            base.OnOpen();
            // Captured before UpdateTiming starts the preview music, so it refers to what was
            // playing beforehand.
            musicStash = SingletonMonoBehaviour<global::Penguin.Sound>.Instance.FindCurrentMusic();
            UpdateTiming();
        }

        public override void Setup(IMemory parameter)
        {
            liveSettings = parameter.Get<LiveSettings>(LiveSettingsKey);
            onClose = parameter.Get<Action>(OnCloseKey);
            // Passing false to SetParent keeps the prefab's local layout under iconParent.
            timingAnimator = UnityEngine.Object.Instantiate(timingAnimationPrefab);
            timingAnimator.transform.SetParent(iconParent, false);
            resultTiming = liveSettings.NoteTiming;
        }

        protected override void OnAwake()
        {
            // OnKeyRepeat lets a held button keep stepping the timing.
            plusButton.AddEvent(InputEventType.OnClick, OnPlusButton);
            plusButton.AddEvent(InputEventType.OnKeyRepeat, OnPlusButton);
            minusButton.AddEvent(InputEventType.OnClick, OnMinusButton);
            minusButton.AddEvent(InputEventType.OnKeyRepeat, OnMinusButton);
        }

        private void OnPlusButton()
        {
            // Steps are ignored while progressText is inactive.
            if (progressText.gameObject.activeSelf)
            {
                resultTiming = Math.Min(resultTiming + 1, global::Penguin.DM.Dbapi.Constant.NoteTimingMaxRange);
                UpdateTiming();
            }
        }

        private void OnMinusButton()
        {
            if (progressText.gameObject.activeSelf)
            {
                // Clamped to the negated maximum; NoteTimingMinRange is not used.
                resultTiming = Math.Max(resultTiming - 1, -global::Penguin.DM.Dbapi.Constant.NoteTimingMaxRange);
                UpdateTiming();
            }
        }

        private void UpdateTiming()
        {
            // Resets the preview first by stopping the music, hiding the animation and ending any
            // pending delay.
            SingletonMonoBehaviour<global::Penguin.Sound>.Instance.Stop(musicPlaybackId, false);
            timingAnimator.SetActive(false);
            if (timingScheduler != null && timingScheduler.State != SchedulerState.Done)
            {
                timingScheduler.Finish();
            }
            // Zero starts the music and the animation together. A positive value plays the music
            // now and shows the animation after NoteTimingScale × resultTiming ms. A negative
            // value shows the animation now and delays the music instead; for example, -3 delays
            // it by 3 × NoteTimingScale ms.
            if (resultTiming == 0)
            {
                timingAnimator.SetActive(true);
                musicPlaybackId = SingletonMonoBehaviour<global::Penguin.Sound>.Instance.Play(Penguin.DM.LiveSettingsDM.GetMusicForTimingAdjustment());
            }
            else if (resultTiming > 0)
            {
                musicPlaybackId = SingletonMonoBehaviour<global::Penguin.Sound>.Instance.Play(Penguin.DM.LiveSettingsDM.GetMusicForTimingAdjustment());
                timingScheduler = Scheduler.DelayMilliSeconds(global::Penguin.DM.Dbapi.Constant.NoteTimingScale * resultTiming, delegate
                {
                    timingAnimator.SetActive(true);
                });
            }
            else
            {
                timingAnimator.SetActive(true);
                timingScheduler = Scheduler.DelayMilliSeconds(global::Penguin.DM.Dbapi.Constant.NoteTimingScale * Mathf.Abs(resultTiming), delegate
                {
                    musicPlaybackId = SingletonMonoBehaviour<global::Penguin.Sound>.Instance.Play(Penguin.DM.LiveSettingsDM.GetMusicForTimingAdjustment());
                });
            }
            // Disables each button at its limit, which matches the clamps in OnPlusButton and
            // OnMinusButton.
            plusButton.Clickable = resultTiming < global::Penguin.DM.Dbapi.Constant.NoteTimingMaxRange;
            minusButton.Clickable = resultTiming > -global::Penguin.DM.Dbapi.Constant.NoteTimingMaxRange;
            // Positive values get an explicit "+", and negative values keep the "-" from ToString.
            // So 3 shows "+3", 0 shows "0" and -2 shows "-2".
            progressText.Text = $"{((resultTiming > 0) ? "+" : string.Empty)}{resultTiming.ToString()}";
        }
    }
}
