/*
 * Drives the idol's Live2D model on the home screen. LoadAsset creates the model and the tap
 * effect, and once the model arrives it is positioned, parented and hooked to its voice, touch and
 * motion events. A delay scheduler waits and then plays an idle motion, or plays the login motion
 * if that has not run yet. The scheduler is restarted when a voice motion ends or a touch plays no
 * voice, and OnUpdate pauses it while any dialog is open. Voice and touch events are forwarded to
 * the entry point, whose Live2dVoice property holds the current cue name.
 */
using Penguin.DM;
using Penguin.DM.Dbapi;
using Penguin.Extends;
using Penguin.Loader;
using Penguin.View.Common;
using Penguin.View.Common.Dialog;
using Penguin.View.Common.Effect;
using Penguin.View.Home;
using Penguin.View.Live2D;
using Jackpot;
using System.Collections.Generic;
using UnityEngine;

namespace Penguin.View.Home
{
    public class Live2D : ViewBase
    {
        /// <summary>
        /// Reads the model directly, so use it only after SetupIdolModel has run.
        /// </summary>
        public int IdolId
        {
            get
            {
                return idolModel.IdolId;
            }
        }

        private EntryPoint entryPoint;

        // IdolModelの初期化がゲーム起動中に行われる可能性があるので
        // 初期化待ちをして何かした時のためにnullにしておく
        private Penguin.View.Live2D.IdolModel idolModel;

        [SerializeField]
        private LoveGauge loveGauge;

        /// <summary>
        /// Pending delayed idle or login motion, or null when none is pending; the delay callback
        /// clears it after firing, and Finish is called on the old one before any replacement.
        /// </summary>
        private IScheduler motionScheduler;

        /// <summary>タップエフェクト</summary>
        private Penguin.View.Common.Effect.Live2DTouchEffect touchEffect;

        /// <summary>アイドルカラー</summary>
        private Color idolColor;

        /// <summary>ログインボイスモーションをすでに再生してるかどうか</summary>
        private bool alreadyPlayedLoginMotion;

        /// <summary>
        /// Subscribes OnChangeVoiceMotion so any new VoiceMotion value on the entry point is played
        /// on the model; entryPoint must be set before motion, touch or voice events arrive.
        /// </summary>
        public void BindEntryPoint(EntryPoint e)
        {
            entryPoint = e;
            entryPoint.VoiceMotion.Bind(OnChangeVoiceMotion);
        }

        /// <summary>
        /// このViewに必要なAssetを読み込みます。
        /// </summary>
        public IAsyncOperation LoadAsset()
        {
            // Model creation and touch effect loading are combined into one operation so the
            // caller can wait for both; the model callback hands the result to SetupIdolModel.
            List<IAsyncOperation> operations = new List<IAsyncOperation>();

            operations.Add(Penguin.View.Live2D.Live2DFactory.CreateIdolModel(HomeLive2DDM.GetSuit(), (Penguin.View.Live2D.IdolModel model) =>
            {
                SetupIdolModel(model);
            }));

            touchEffect = Live2DTouchEffect.Initialize(this.transform);
            operations.Add(touchEffect.LoadAssets());

            return new MixedAsyncOperation(operations.ToArray());
        }

        // ホーム画面に戻ったとき
        public void ResetMotion()
        {
            // The scheduler is restarted and voice sound stopped even before the model has loaded;
            // only the model reset is skipped then.
            StartMotionScheduler();
            SingletonMonoBehaviour<Sound>.Instance.Stop(SoundCategory.Vox);

            if (idolModel == null)
            {
                return;
            }

            idolModel.ResetMotion();

        }

        // Live2dポジションをリセットする
        public void ResetStandingPosition()
        {
            if (idolModel == null)
            {
                return;
            }

            idolModel.ResetStandingPosition();
        }

        public void PlayLoginMotion()
        {
            if (Common.Dialog.Base.ExistAnyDialog())
            {
                // 別のダイアログに隠れている時はログインモーションを再生せずにIdleモーションを再生する
                StartMotionScheduler();
                return;
            }

            // Unlike ResetMotion, this path has no null check and assumes the model has loaded.
            idolModel.PlayAsync(HomeLive2DDM.GetLoginVoiceMotion());
            // From now on scheduler firings play idle motions, and OnUpdate resumes a paused
            // scheduler instead of ending it.
            alreadyPlayedLoginMotion = true;
        }

        // タッチエフェクトを再生
        public void PlayTouchEffect(Vector3 inputPosition, bool isLoveup, HomeDM.LoveInfo loveInfo)
        {
            // 再生
            touchEffect.Play(inputPosition, isLoveup, idolModel.IdolId, entryPoint.IsVirticalTouchMode);
            // The touch effect and the love gauge both receive the entry point's vertical touch
            // mode.
            loveGauge.Play(idolModel.IdolId, loveInfo, entryPoint.IsVirticalTouchMode);
        }

        protected override void OnFinish()
        {
            // Cancels any pending motion so nothing plays after the view finishes.
            if (motionScheduler != null)
            {
                motionScheduler.Finish();
            }
            motionScheduler = null;
        }

        protected override void OnUpdate()
        {
            if (motionScheduler == null || idolModel == null)
            {
                return;
            }

            // Checked every frame, so pausing and resuming follow dialogs opening and closing with
            // no other hook.
            if (Common.Dialog.Base.ExistAnyDialog() && motionScheduler.State != SchedulerState.Pause)
            {
                // ダイアログが開いていてモーションタイマーが停止していない場合はモーションタイマーを停止
                motionScheduler.Pause();
            }
            else if (!Common.Dialog.Base.ExistAnyDialog() && motionScheduler.State == SchedulerState.Pause)
            {
                // ダイアログがなく、モーションタイマーが停止している場合はモーションタイマーが動いている状態に
                // ただしすでにログインモーション再生済みの場合は直接再生
                if (alreadyPlayedLoginMotion)
                {
                    motionScheduler.Resume();
                }
                else
                {
                    // Without a played login motion the paused scheduler is ended through
                    // FinishWithAction rather than resumed; its action, set in
                    // StartMotionScheduler, calls PlayLoginMotion in that case.
                    motionScheduler.FinishWithAction();
                }
            }
        }

        private void OnChangeVoiceMotion(object s, Jackpot.PropertyChangedEventArgs<VoiceMotion> e)
        {
            // Assumes the model has loaded when the entry point's VoiceMotion changes.
            idolModel.PlayAsync(e.NewValue);
        }

        /// <summary>
        /// IdolModelをセットアップ
        /// </summary>
        /// <param name="idolModel"></param>
        private void SetupIdolModel(Penguin.View.Live2D.IdolModel idolModel)
        {
            this.idolModel = idolModel;

            // The offset is looked up per idol: X and Y set the local position with Z at 0, and
            // Scale is applied uniformly, so a Scale of 1.2 gives (1.2, 1.2, 1.2).
            var offset = Live2DDM.GetUISceneOffsetTransform(this.idolModel.IdolId);

            this.idolModel.transform.localPosition = new Vector3(offset.X, offset.Y, 0f);
            this.idolModel.transform.localScale = Vector3.one * offset.Scale;
            var color = HomeLive2DDM.GetIdolColor();
            idolColor = new Color(color.R, color.G, color.B, color.A);
            // The false argument keeps the local position and scale set above relative to this
            // view instead of converting them from world space.
            idolModel.transform.SetParent(this.transform, false);
            idolModel.OnVoiceStart += OnVoiceStart;
            idolModel.OnVoiceEnd += OnVoiceEnd;
            idolModel.OnTouch += OnTouch;
            idolModel.OnMotionEnd += OnMotionEnd;
            idolModel.OnVoiceMotionEnd += OnVoiceMotionEnd;
            // Sets the waiting voice motion and this idol's moving-back motion as the model's idle
            // state.
            idolModel.SetWaitingAsync(HomeLive2DDM.GetWaitingVoiceMotion(), HomeLive2DDM.GetMovingBackMotion(idolModel.IdolId));
        }

        private void OnVoiceStart(SoundCueInfo cueInfo)
        {
            if (cueInfo == null)
            {
                // preload処理ではcueInfoがnullを仕込んでいるケースがあるので
                // onVoiceStartが呼ばれた時にnullの場合はスルー
                return;
            }

            // The cue name is shared through the entry point and cleared again in
            // OnVoiceMotionEnd.
            entryPoint.Live2dVoice.Value = cueInfo.CueName;
            entryPoint.OnIdolVoiceStart();
        }

        private void OnTouch(string[] names)
        {
            // Passes this GameObject's name; the entry point decides through the callback whether
            // a touch voice plays, and any pending scheduled motion is finished first either way.
            entryPoint.OnIdolTouch(base.name, (bool play) =>
            {
                if (motionScheduler != null)
                {
                    motionScheduler.Finish();
                }

                if (play)
                {
                    // タッチ音のみ再生
                    idolModel.PlayAsync(HomeLive2DDM.GetTouchVoiceMotion(names, entryPoint.IsVirticalTouchMode, idolModel.InNearPosition));
                }
                else
                {
                    // ボイスを再生しない場合はモーションスケジューラ開始
                    StartMotionScheduler();
                }
            });
        }

        private void OnVoiceEnd(SoundCueInfo soundCue)
        {
            entryPoint.OnIdolVoiceEnd();
        }

        private void OnMotionEnd()
        {
            entryPoint.OnIdolMotionEnd();
        }

        private void OnVoiceMotionEnd()
        {
            // ボイスモーション終了時はタッチ音再生・FukiduchiViewに表示させるための
            // Live2dVoiceをリセット
            entryPoint.Live2dVoice.Value = string.Empty;

            // モーション終了したらスケジューラ再開
            StartMotionScheduler();
        }

        private void StartMotionScheduler()
        {
            // Finishing the old scheduler first keeps at most one pending delayed motion.
            if (motionScheduler != null)
            {
                motionScheduler.Finish();
            }

            if (HomeLive2DDM.IsTutorial())
            {
                // チュートリアル中は何もしない
                return;
            }

            // The same wait time is passed to GetIdleVoiceMotion when the delay fires.
            float idleMotionWaitTime = HomeLive2DDM.GetNextIdleMototionWaitTime(entryPoint.IsVirticalTouchMode);

            motionScheduler = Scheduler.DelaySeconds(idleMotionWaitTime, () =>
            {
                // ログインモーション再生済みの時にはIdleモーション再生 / ログインモーション未再生の場合はログインモーションを再生
                if (alreadyPlayedLoginMotion)
                {
                    idolModel.PlayAsync(HomeLive2DDM.GetIdleVoiceMotion(idleMotionWaitTime, entryPoint.IsVirticalTouchMode, idolModel.InNearPosition));
                }
                else
                {
                    PlayLoginMotion();
                }

                entryPoint.OnIdolMotionStart();
                // Clearing the field stops OnUpdate from pausing or resuming a scheduler that has
                // already fired.
                motionScheduler = null;
            });
        }
    }
}
