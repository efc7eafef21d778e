/*
 * Plays a full-screen birthday effect. Setup covers the screen with an opaque white image. OnOpen
 * stretches both canvases to fill their parents, fires the main effect's animator trigger named by
 * the info, and fades the white cover out. After SeDelayTime it starts two sound cues, and OnClose
 * stops the background one. The back key is disabled, the dismiss is tap-driven, and the message
 * frame is found under MessageCanvas.
 */
namespace Penguin.View.InfoTrigger
{
    using SelmeVel;
    using SelmeVel.Structure;
    using Jackpot;
    using Penguin;
    using Sound = Penguin.Sound;
    using Penguin.DM;
    using Penguin.DM.Dbapi;
    using static Penguin.DM.InfoTriggerDM;
    using Penguin.Extends;
    using Penguin.View.Common.Dialog;
    using System;
    using Jigbox.Tween;
    using UnityEngine;
    using UnityEngine.UI;

    public class UserBirthdayDialogItem : InfoTriggerCommonDialogItemBase
    {
        [SerializeField]
        private Image fade;
        /// <summary>
        /// The fade and the sound delay are both 0.4 s, so the cues start about when the white
        /// cover has faded out.
        /// </summary>
        private static readonly float FadeTime = 0.4f;
        private static readonly float SeDelayTime = 0.4f;
        [SerializeField]
        private RectTransform backgroundCanvas;
        [SerializeField]
        private RectTransform messageCanvas;
        private UserBirthday info;
        private Animator tapScreenAnimator;
        private TweenSingle tweenFade = new TweenSingle();
        private GameObject transitionPrefab;
        private Action onAllEffectEnd;

        public override void Setup(IMemory parameter)
        {
            this.info = parameter.Get<UserBirthday>(InfoParamKey);
            // Opaque white with the image enabled hides the effect until OnOpen starts the fade.
            this.fade.color = Color.white;
            this.fade.enabled = true;
        }

        public override void OnOpen()
        {
            this.SetupCanvas(this.backgroundCanvas);
            this.SetupCanvas(this.messageCanvas);
            Animator animator = MainEffect.GetComponent<Animator>();
            // The trigger name comes from the info, so the data decides which birthday animation
            // plays.
            animator.SetTrigger(this.info.MainEffectTrigger);
            this.FadeAnimation(true, null);
            // Scheduled from OnOpen, these cues start 0.4 s after opening, independent of the fade
            // tween.
            Scheduler.DelaySeconds(SeDelayTime, delegate {
                SingletonMonoBehaviour<Penguin.Sound>.Instance.Play(SoundDM.GetCueInfo(SoundEvent.CommonGetContent), null);
                SingletonMonoBehaviour<Penguin.Sound>.Instance.Play(SoundDM.GetCueInfo(SoundEvent.CommonContentIdolBackgroundEffect), null);
            });
        }

        public override void OnClose()
        {
            // Stops only the background cue; the get-content cue is left to finish on its own.
            SingletonMonoBehaviour<Penguin.Sound>.Instance.Stop(SoundDM.GetCueInfo(SoundEvent.CommonContentIdolBackgroundEffect), false);
            base.OnClose();
        }

        /// <summary>
        /// Fades the white overlay: fadeIn runs alpha 1 to 0 and otherwise 0 to 1, over FadeTime.
        /// Any earlier tween is killed first so two tweens never write the same image. The local
        /// color is captured by the update delegate, which changes only its alpha. On completion
        /// the image is disabled in either direction and the optional callback runs.
        /// </summary>
        private void FadeAnimation(bool fadeIn, Action callback = null)
        {
            Color color = Color.white;
            color.a = 0f;
            this.fade.color = color;
            this.fade.enabled = true;
            this.tweenFade.Kill();
            this.tweenFade = new TweenSingle();
            this.tweenFade.Begin = fadeIn ? 1f : 0f;
            this.tweenFade.Final = fadeIn ? 0f : 1f;
            this.tweenFade.Duration = FadeTime;
            this.tweenFade.OnUpdate(delegate (ITween<float> c) {
                color.a = c.Value;
                this.fade.color = color;
            });
            this.tweenFade.OnComplete(delegate (ITween<float> c) {
                this.fade.enabled = false;
                callback.NullSafeInvoke();
            });
            this.tweenFade.Start();
        }

        /// <summary>
        /// Sets anchors 0 to 1 with zero offsets, so the rect matches its parent exactly. For
        /// example, under a 1080×1920 parent it becomes 1080×1920, centred on the pivot.
        /// </summary>
        private void SetupCanvas(RectTransform rTran)
        {
            rTran.anchorMin = Vector2.zero;
            rTran.anchorMax = Vector2.one;
            rTran.pivot = new Vector2(0.5f, 0.5f);
            rTran.offsetMin = Vector2.zero;
            rTran.offsetMax = Vector2.zero;
        }

        public override bool EnableTapScreenButton => 
            true;

        public override bool IsBackKeyEnabled => 
            false;

        /// <summary>
        /// The Vector3 is converted implicitly to Vector2 (0, 50), which raises the UI effect by 50
        /// units.
        /// </summary>
        public override Vector2 UIEffectLocalPosition => 
            new Vector3(0f, 50f);

        public override Vector2 AuraEffectLocalPosition => 
            Vector2.zero;

        public override SoundCueInfo OpenSE => 
            SoundDM.GetCueInfo(SoundEvent.UserBirthdayStart);

        protected override float MessageAnchoredDistance => 
            80f;

        protected override float MessageTweenDelay => 
            1.5f;

        protected override string Message => 
            (this.info == null) ? string.Empty : this.info.Message;

        protected override string MessageFrameHierarchy => 
            "MessageCanvas/MessageFrame";

        protected override string MessageHierarchy => 
            "MessageCanvas/MessageFrame/Message";
    }
}
