/*
 * Drives the home scene. On awake it binds the home, idol touch, zoomed touch, Live2D and mission
 * views to itself. Before sub-scenes open it fetches home data, downloads the favorite idol's
 * voice package, and loads the background, Live2D and love gauge assets. It relays idol voice and
 * motion start and end notifications as events for subscribers. Each time the Home sub-scene
 * loads, a coroutine runs the home view's queued tasks with touch blocked, opens tutorial dialogs,
 * and waits for dialogs to close. It then plays a one-time login motion with pauses around it. The
 * back key either defers to the base handling, exits through the platform support, or asks whether
 * to quit.
 */
using Avalon;
using Jackpot;
using Penguin;
using Penguin.AsyncRunner;
using Penguin.DM;
using Penguin.DM.Dbapi;
using Penguin.Extends;
using Penguin.Loader;
using Penguin.View.Common;
using Penguin.View.Common.Dialog;
using Penguin.View.Common.Item;
using Penguin.View.InfoTrigger;
using Penguin.View.Tutorial;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Jigbox.Tween;

namespace Penguin.View.Home {
    public class EntryPoint : EntryPointBase, ILive2DEntryPoint {
        #region CONST

        public static readonly string IsEnterFromTitleKey = "IsEnterFromTitleKey";

        #endregion

        #region PUBLIC

        /// <summary>
        /// The start event is raised by OnIdolVoiceStart after voice sounds are stopped, and
        /// CheckAndPlayLoginMotion attaches its completion action to the end event.
        /// </summary>
        public event System.Action OnIdolVoiceStartEvent;
        public event System.Action OnIdolVoiceEndEvent;

        public event System.Action OnIdolMotionStartEvent;
        public event System.Action OnIdolMotionEndEvent;

        /// <summary>
        /// True while the zoomed touch view is active and enabled. OnIdolTouch uses the same check
        /// to decide the zoom flag passed to AddLove and whether to push an info trigger.
        /// </summary>
        public bool IsVirticalTouchMode {
            get {
                return idolTouchZoomView.isActiveAndEnabled;
            }
        }

        /// <summary>
        /// False when no Live2D view is assigned.
        /// </summary>
        public bool IsLive2DActive {
            get {
                return (live2DView != null) ? live2DView.gameObject.activeInHierarchy : false;
            }
        }

        /// <summary>
        /// Set true when the Home sub-scene loads and cleared by CheckRunner before its later
        /// tutorial dialogs; other sub-scenes clear it at once.
        /// </summary>
        public bool IsTutorialGuideWait {
            get { return this.isTutorialGuideWait; }
        }

        #endregion

        #region BindableObject
        public Jackpot.BindableObject<VoiceMotion> VoiceMotion;
        public Jackpot.BindableObject<string> Live2dVoice;
        #endregion

        #region SerializeField
        [SerializeField]
        private Home homeView;

        [SerializeField]
        private IdolTouch idolTouchView;

        [SerializeField]
        private IdolTouchZoom idolTouchZoomView;

        [SerializeField]
        private Live2D live2DView;

        [SerializeField]
        private Mission missionView;

        [SerializeField]
        private GameObject touchBarrier;

        [SerializeField]
        private Penguin.View.Common.LoveGauge loveGauge;
        #endregion

        #region PRIVATE

        /// <summary>
        /// Set on awake and cleared the first time CheckRunner reaches the login motion step, so
        /// the motion plays at most once per instance.
        /// </summary>
        private bool isPlayLoginMotion;
        private bool isTutorialGuideWait;

        protected override SoundCueInfo SceneBgm {
            get {
                return SoundDM.GetCueInfo(HomeDM.GetHomeBgm());
            }
        }

        #endregion

        #region DEBUG                

        /// <summary>
        /// Calls to methods carrying this attribute are compiled only when the PENGUIN_DEBUG_MENU
        /// symbol is defined.
        /// </summary>
        [System.Diagnostics.Conditional("PENGUIN_DEBUG_MENU")]
        private void CustomDebug() {
        }

        [System.Diagnostics.Conditional("PENGUIN_DEBUG_MENU")]
        private void Live2DMotionCustomDebug() {
        }

        [System.Diagnostics.Conditional("PENGUIN_DEBUG_MENU")]
        private void PlayMotion() {
        }

        [System.Diagnostics.Conditional("PENGUIN_DEBUG_MENU")]
        private void CustomDebugPager(int itemCount) {
        }

        [System.Diagnostics.Conditional("PENGUIN_DEBUG_MENU")]
        private void Live2DCustomDebug() {
        }

        [System.Diagnostics.Conditional("PENGUIN_DEBUG_MENU")]
        private void Live2DCustomDebugHeader() {
        }

        [System.Diagnostics.Conditional("PENGUIN_DEBUG_MENU")]
        private void Live2DCustomDebugIdolList() {
        }

        [System.Diagnostics.Conditional("PENGUIN_DEBUG_MENU")]
        private void Live2DCustomDebugSuitList() {
        }

        private void UpdateVoiceMotionIdolFilter(string idolName) {
        }

        private void UpdateVoiceMotionCategoryFilter(string categoryName) {
        }

        private void UpdateVoiceMotionList() {
        }

        #endregion

        /// <summary>
        /// Any playing Vox-category sound is stopped before the new voice is announced.
        /// </summary>
        public void OnIdolVoiceStart() {
            SingletonMonoBehaviour<Sound>.Instance.Stop(SoundCategory.Vox, true);

            this.OnIdolVoiceStartEvent.NullSafeInvoke();
        }

        public void OnIdolVoiceEnd() {
            this.OnIdolVoiceEndEvent.NullSafeInvoke();
        }

        /// <summary>
        /// The input position is captured before the request, so the touch effect appears where the
        /// touch happened. Outside zoom mode the callback also pushes a Home info trigger.
        /// </summary>
        public void OnIdolTouch(string name, System.Action<bool> callback) {
            var inputPosition = ScreenUtility.GetInputPosition();
            var loveLevelUp = false;
            HomeDM.AddLove(this.live2DView.IdolId, this.idolTouchZoomView.isActiveAndEnabled, (accept, loveInfo) => {
                if(accept && null != loveInfo && (loveInfo.BeforeLoveLevel < loveInfo.AfterLoveLevel)) {
                    loveLevelUp = true;
                }

                this.live2DView.PlayTouchEffect(inputPosition, accept, loveInfo);

                if (this.idolTouchZoomView.isActiveAndEnabled == false) {
                    InfoTriggerDM.PushInfoTrigger(SubSceneInfo.Home.SceneName, SubSceneInfo.Home.SubSceneName, null);
                }
            });

            // The branch sees loveLevelUp as true only if the AddLove callback has already set it.
            // In that case the caller gets false and no motion-start event is raised; otherwise
            // the event is raised and the caller gets true.
            if(loveLevelUp) {
                callback.Invoke(false);
            } else {
                this.OnIdolMotionStartEvent.NullSafeInvoke();
                callback.Invoke(true);
            }
        }

        public void OnIdolMotionStart() {
            this.OnIdolMotionStartEvent.NullSafeInvoke();
        }
        
        public void OnIdolMotionEnd() {
            this.OnIdolMotionEndEvent.NullSafeInvoke();
        }

        /// <summary>
        /// The touch barrier blocks input until OnLoadSubScene turns it off once the new sub-scene
        /// has loaded.
        /// </summary>
        public void ChangeIdolTouchSubScene(bool isVertical, bool isPushSubScene = true) {
            this.touchBarrier.SetActive(true);

            this.LoadSubScene(isVertical ? SubSceneInfo.IdolTouchZoom : SubSceneInfo.IdolTouch, null, isPushSubScene);
        }

        public void SetLive2DActive(bool active) {
            if (null == this.live2DView) {
                return;
            }

            // Returning on an unchanged state keeps redundant calls from resetting the motion or
            // stopping voices.
            if (active == this.IsLive2DActive) {
                return;
            }

            this.live2DView.gameObject.SetActive(active);

            // Activating restarts the idle motion; deactivating stops Vox sounds so no voice
            // continues without the model.
            if (active) {
                this.live2DView.ResetMotion();
            } else {
                SingletonMonoBehaviour<Sound>.Instance.Stop(SoundCategory.Vox, false);
            }
        }
        
        public void ResetLive2DMotion() {
            if (null == this.live2DView) {
                return;
            }

            this.live2DView.ResetMotion();
        }

        public void ResetLive2DPosition() {
            if (null == this.live2DView) {
                return;
            }

            this.live2DView.ResetStandingPosition();
        }

        #region Override
        /// <summary>
        /// The views are bound before any loading, so they can call back into this entry point from
        /// their own setup.
        /// </summary>
        protected override void OnAwake() {
            this.VoiceMotion = new Jackpot.BindableObject<VoiceMotion>();
            this.VoiceMotion.SetChangesPolicy((x, y) => { return true;});
            this.Live2dVoice = new Jackpot.BindableObject<string>();
            this.homeView.BindEntryPoint(this);
            this.idolTouchView.BindEntryPoint(this);
            this.idolTouchZoomView.BindEntryPoint(this);
            this.live2DView.BindEntryPoint(this);
            this.missionView.BindEntryPoint(this);
            
            // Returning from the gacha tutorial skips the login motion.
            this.isPlayLoginMotion = !TitleDM.IsGachaTutorialReturned;
        }

        /// <summary>
        /// The completer finishes only when FetchHomeInfo reports back.
        /// </summary>
        protected override ICompleter LoadDM() {
            return new Completer((complete) => {
                HomeDM.FetchHomeInfo(() => {
                    complete.NullSafeInvoke();
                });
            });
        }

        protected override Loader.PackageManager.DownloadPackageOperation DownloadAssets() {
            var favoriteIdol = DownloadDM.FavoriteIdol;

            // Without a favorite idol, nothing is downloaded and null is returned.
            if (null == favoriteIdol) {
                return null;
            }

            return View.Common.PackageDownload.StartDownloadingLoveLevelStageVoicePackage(favoriteIdol.IdolId, favoriteIdol.LoveLevel);
        }

        protected override IAsyncOperation LoadAssets() {
            var operations = new List<IAsyncOperation>();

            var theme = HomeDM.GetBackgroundImageAssetTheme();

            // HOMEでは絶対に画像が必要なので、直接Miltiしてます
            operations.Add(this.GetBGController().LoadBackground(theme, (tex) => {
                this.BackgroundImage = tex;
            }));

            operations.Add(this.live2DView.LoadAsset());
            operations.Add(this.loveGauge.LoadAsset());

            // The background, Live2D and gauge loads are combined into one operation.
            return new MixedAsyncOperation(operations.ToArray());
        }

        protected override void OnLoadSubScene(SubScene subScene) {
            // AssetLoad中に、live2Dが書きかわるタイミングがあるとエラーになるので調整
            this.live2DView.gameObject.SetActive(subScene.Info != SubSceneInfo.Mission);

            // タッチブロック
            this.touchBarrier.SetActive(false);

            // Each arrival at Home restarts the tutorial and login sequence.
            if(subScene.Info == SubSceneInfo.Home) {
                this.isTutorialGuideWait = true;
                Runner.Run(this.CheckRunner());
            } else {
                this.isTutorialGuideWait = false;
            }
        }

        protected override void OnEscapeEvent() {
            // While the shop item dialog is shown, the key is ignored entirely.
            if (Penguin.View.Shop.ShopDialogItem.IsShow) {
                return;
            }

            if (this.homeView.isActiveAndEnabled == false ||                            // Mission | EventMission
                Base.ExistAnyDialog() == true ||                                        // ａｎｙダイアログ
                (TutorialMainPlayDM.IsTutorial() == true &&                             // チュートリアルプレイ中
                     MainTutorialManager.Instance.IsPlaying == true &&                  // チュートリアル実行状態
                       MainTutorialManager.Instance.IsDialogWaiting == false)) {        // チュートリアル中にスタンバイしてるダイアログがない 
                
                base.OnEscapeEvent();
                return;
            }
            
            // Past the checks above, only the home view is showing with no dialog, so the key
            // means leaving the app.
            if (AvalonSupport.IsSupport) {
                AvalonSupport.Instance.Exit();
                return;
            }

            MessageDialog.Open(
                HomeDM.EscapeEventTitle,
                HomeDM.EscapeEventMessage,
                CommonDialog.YesNoDialogAttribute,
                (t,p) => {
                    // Only Yes quits; any other button closes the dialog and leaves the app
                    // running.
                    if (t == CommonDialog.ButtonType.Yes) {
                        Application.Quit();
                    }
                });
        }
        #endregion

        #region Runner

        /// <summary>
        /// Runs under Runner: each yielded completer must finish before the next step starts.
        /// </summary>
        private IEnumerator<ICompleter> CheckRunner() {
            var sequence = new List<System.Action<System.Action>>();
            sequence.AddRange(this.homeView.GetSequentialAsyncTasks());

            // Each home view task receives its completion action and is awaited in turn, in the
            // order the view returned them.
            var queue = new Queue<System.Action<System.Action>>(sequence);

            // タッチ無効化
            this.live2DView.gameObject.SetActive(false);
            this.touchBarrier.SetActive(true);

            while(queue.Count > 0) {
                yield return new Completer(queue.Dequeue());
            }

            // Outside the main tutorial, Home tutorial dialogs open before touch is restored.
            if (!DM.TutorialMainPlayDM.IsTutorial()) {
                yield return this.OpenTutorialDialogs(SubSceneInfo.Home, GuideScene.Undefined);
            }

            // タッチ有効化
            this.live2DView.gameObject.SetActive(true);
            this.touchBarrier.SetActive(false);
            
            // This branch also runs inside the tutorial when returning from gacha. It waits until
            // neither a dialog nor a suspended dialog remains, then clears the guide wait and
            // opens Home tutorial dialogs.
            if (!DM.TutorialMainPlayDM.IsTutorial() || TitleDM.IsGachaTutorialReturned) {
                yield return new Completer((complete) => {
                    StartCoroutine(this.WaitCloseDialog(complete));
                });

                this.isTutorialGuideWait = false;
                yield return this.OpenTutorialDialogs(SubSceneInfo.Home, GuideScene.Undefined);
            }

            // A one-second pause comes before the login motion and a two-second pause after it.
            yield return new Completer((complete) => {
                Scheduler.DelaySeconds(1f, complete);
            });

            yield return new Completer(this.CheckAndPlayLoginMotion);

            yield return new Completer((complete) => {
                Scheduler.DelaySeconds(2f, complete);
            });

            // In the main tutorial without a gacha return, the guide wait is cleared and dialogs
            // open only after the login motion and pauses.
            if (DM.TutorialMainPlayDM.IsTutorial() && !TitleDM.IsGachaTutorialReturned) {
                this.isTutorialGuideWait = false;
                yield return this.OpenTutorialDialogs(SubSceneInfo.Home, GuideScene.Undefined);
            }
        }

        // Dialogが閉じるまで待機
        private IEnumerator WaitCloseDialog(System.Action complete) {
            // Polls once per frame until no dialog of either kind exists.
            while (Base.ExistAnyDialog() || 
                     Base.ExistAnySuspendDialog() == true) {
 
                yield return null;
            }
            complete.NullSafeInvoke();
        }

        // LoginMotionの実行チェック
        private void CheckAndPlayLoginMotion(System.Action complete) {
            // When the motion plays, the completion action is added to OnIdolVoiceEndEvent, so
            // CheckRunner resumes only when the next voice end is reported.
            if (this.isPlayLoginMotion) {
                this.live2DView.PlayLoginMotion();
                // Raises the motion-start event so subscribers know a motion is running.
                this.OnIdolMotionStart();
                this.isPlayLoginMotion = false;

                this.OnIdolVoiceEndEvent += complete;
            } else {
                complete.NullSafeInvoke();
            }
        }
        #endregion
    }
}
