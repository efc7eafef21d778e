/*
 * Drives a scene's startup, its sub-screen switching, leaving and back-key handling, with derived
 * classes filling in the virtual hooks for data, assets, BGM and cleanup. On Awake it either sends
 * the app to the Intro scene or wires the scene controller and runs AfterOnAwake, which loads
 * data, then waits on downloads and queued asset loads before LoadSubSceneCore shows the first
 * sub-screen. Switching sub-screens always goes through OnLeaving (fade out, save) and then
 * LoadSubSceneCore (activate, load data and assets, fade in). The download operation field and the
 * asset-load queue are shared hand-off points: the load steps fill them and WaitAsyncOperation
 * drains them. Global transitions registered here are merged with each sub-screen's own
 * transitions whenever a fade plays.
 */
namespace Penguin.View
{
    using AsyncRunner;
    using Extends;
    using Loader;
    using Penguin.DM;
    using Penguin.DM.Dbapi;
    using Penguin.DM.SelmeVelDM;
    using static Penguin.Loader.PackageManager;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.SceneManagement;
    using Common;
    using Common.Dialog;
    using Shop;
    using Tutorial;

    /// <summary>
    /// シーンのエントリーポイント.
    /// </summary>
    public abstract class EntryPointBase : MonoBehaviour
    {
        /// <summary>タップエフェクトを表示しないシーン一覧.</summary>
        private static readonly List<SceneInfo> HideTapEffectSceneList = new List<SceneInfo>()
        {
            SceneInfo.Title, SceneInfo.LivePerformance
        };
        /// <summary>
        /// Used as assigned in the inspector; if unset, InitializeTransition looks it up on this
        /// object or adds a SimpleSceneController, so it is non-null after Awake.
        /// </summary>
        [SerializeField]
        private SceneController sceneController;
        /// <summary>
        /// May stay null; every use checks for null first, and the sub-screen background setup
        /// receives it as is.
        /// </summary>
        [SerializeField]
        private BackgroundController bgController;
        /// <summary>
        /// Taken from this object in InitializeTransition; null means the scene has no sub-screens,
        /// so LoadSubSceneCore takes its no-sub-screen branch.
        /// </summary>
        private SubSceneController subSceneController;
        /// <summary>
        /// Resolved from the active Unity scene name in InitializeTransition, before OnAwake runs,
        /// so derived hooks can rely on it.
        /// </summary>
        private SceneInfo currentScene;
        /// <summary>
        /// Loads added through AddAsyncOperation wait here until WaitLoadingAsyncOperation dequeues
        /// and awaits them in FIFO order; null operations are never enqueued.
        /// </summary>
        private Queue<IAsyncOperation> asyncOperationQueue = new Queue<IAsyncOperation>();
        /// <summary>
        /// Set by StartTitleDownload, AfterOnAwake and LoadSubSceneCore, and cleared by
        /// WaitDownloadAsyncOperation once the download is done, so WaitAsyncOperation shows a
        /// download panel only while one is pending.
        /// </summary>
        private DownloadPackageOperation downloadAsyncOperation;
        /// <summary>
        /// Global transitions that are added to each sub-screen fade, but only when their
        /// IsPlayFadeIn or IsPlayFadeOut check accepts the screen pair.
        /// </summary>
        private List<GlobalUITransition> transitions = new List<GlobalUITransition>();
        /// <summary>
        /// One-shot flag: OnResume sets it and the next Update clears it and, if needed, resyncs
        /// the time.
        /// </summary>
        private bool checkTime;

        /// <summary>
        /// Gets 表示されている背景画像.
        /// ImageもしくはTextureが設定されている場合は、それが返る.
        /// </summary>
        /// <value>表示されている背景画像.</value>
        public Texture2D BackgroundImage { get; protected set; }

        /// <summary>
        /// Gets a value indicating whether gets DMが利用可能か.
        /// </summary>
        /// <value>DMが利用可能か.</value>
        public bool IsDMReady { get; private set; }

        /// <summary>
        /// Gets 現在のシーンコントローラ.
        /// </summary>
        /// <value>現在のシーンコントローラ.</value>
        public SceneController SceneController { get { return this.sceneController; } }

        /// <summary>
        /// Gets サブシーンコントローラ.
        /// </summary>
        /// <value>サブシーンコントローラ.</value>
        public SubSceneController SubSceneController { get { return this.subSceneController; } }

        /// <summary>
        /// Gets シーンのBGM.
        /// </summary>
        /// <value>The scene BGM.</value>
        protected virtual SoundCueInfo SceneBgm { get { return null; } }

        /// <summary>
        /// Gets a value indicating whether gets BGM更新を無効化するか.
        /// </summary>
        /// <value><c>true</c> if BGM更新を無効化するか; otherwise, <c>false</c>.</value>
        protected virtual bool DisableBgmUpdate { get { return false; } }

        /// <summary>
        /// チュートリアル・初心者ダイアログ呼び出し.
        /// </summary>
        /// <param name="subSceneInfo">サブシーン情報</param>
        /// <returns>ICompleter完了コールバック</returns>
        public ICompleter OpenTutorialDialogs(SubSceneInfo subSceneInfo, GuideScene sceneTutorial = GuideScene.NONE)
        {
            // The dialogs are not opened here; the tutorial manager is called only when the
            // returned completer runs, and it is handed the completer's complete action so the
            // caller can await the dialogs closing.
            return new AsyncRunner.Completer((complete) =>
            {
                TutorialManager.StackorOpenSceneTutorialDialog(subSceneInfo.SubSceneName, sceneTutorial, complete);
            });
        }

        /// <summary>
        /// サブシーンのロード.
        /// </summary>
        /// <param name="subSceneInfo">サブシーン情報.</param>
        /// <param name="param">シーンに渡すパラメーター.</param>
        /// <param name="pushSubScene">シーン遷移に積むかどうか.</param>
        public void LoadSubScene(SubSceneInfo subSceneInfo, object param = null, bool pushSubScene = true)
        {
            // Wraps the info and optional parameter in a new SubScene, which the overload below
            // leaves, records and loads.
            SubScene subScene = new SubScene(subSceneInfo, param);

            this.LoadSubScene(subScene, pushSubScene);
        }

        /// <summary>
        /// 指定されたサブシーンインスタンスに遷移する.
        /// </summary>
        /// <param name="subScene">指定するサブシーン.</param>
        /// <param name="pushSubScene">シーン遷移に積むかどうか.</param>
        public void LoadSubScene(SubScene subScene, bool pushSubScene = true)
        {
            // The sub-screen must belong to the active scene; switching scenes is not done through
            // this method.
            PeLogger.Assert(subScene != null, "subScene shouldn't be null");
            PeLogger.Assert(this.currentScene.Name == subScene.Info.SceneName, string.Format("SubScene: {0} doesn't belong to Scene: {1}", subScene.Info.SubSceneName, this.currentScene.Name));
            // The history push and the load wait until OnLeaving has faded out and saved the
            // current sub-screen, so the stack only changes once leaving has finished.
            this.LeavingSceneOrSubScene(subScene, () =>
            {
                // プッシュ履歴に積む
                if (pushSubScene)
                {
                    // Pass pushSubScene false to replace the shown screen without adding a history
                    // entry, so the back key will not return to it.
                    Transition.PushSubScene(this.currentScene, subScene);
                }
                // Started here with no callback; LoadSubSceneCore signals completion through the
                // scene controller's OnLoadComplete.
                this.StartCoroutine(this.LoadSubSceneCore(subScene, null));
            });
        }

        /// <summary>
        /// 音声パッケージダウンロード容量チェック.
        /// </summary>
        /// <param name="callback">チェックダイアログを閉じる時のコールバック.</param>
        public void CheckDownloadableCapacity(Action callback)
        {
            // Without a favorite idol there is nothing to check, so the callback runs at once and
            // no dialog is shown.
            var favoriteIdol = DownloadDM.FavoriteIdol;
            if (favoriteIdol == null)
            {
                callback.NullSafeInvoke();
                return;
            }

            PackageDownload.CheckLoveLevelStageVoiceDownloadableCapacity(
                favoriteIdol.IdolId,
                favoriteIdol.LoveLevel,
                callback);
        }

        /// <summary>
        /// 引数のサブシーン、または画面から離れる前の処理を行う.
        /// </summary>
        /// <param name="nextSubScene">遷移先の画面、遷移先のサブシーン.</param>
        /// <param name="callback">処理終了コールバック.</param>
        public void LeavingSceneOrSubScene(SubScene nextSubScene, Action callback)
        {
            // Runs OnLeaving through the ICompleter runner, so its yielded fade and save steps
            // finish in order before the callback fires.
            Runner.Run(this.OnLeaving(nextSubScene, callback));
        }

        /// <summary>
        /// Android標準のバックキー処理.
        /// </summary>
        public void Back()
        {
            // Goes straight to OnEscapeEvent, skipping the loading-guard and tutorial checks that
            // the scene controller's EscapeEvent applies first.
            this.OnEscapeEvent();
        }

        /// <summary>
        /// タイトルからのダウンロード開始.
        /// </summary>
        /// <param name="asyncOperation">ダウンロード情報</param>
        /// <param name="callback">ダウンロードが完了したタイミングのコールバック.</param>
        public void StartTitleDownload(DownloadPackageOperation asyncOperation, Action callback = null)
        {
            // Stored in the shared field because WaitDownloadAsyncOperation reads the download
            // from there, not from a parameter.
            this.downloadAsyncOperation = asyncOperation;
            if (this.downloadAsyncOperation != null)
            {
                //ダウンロード中はスリープモードをしない 処理後は必ずスリープモードを復活させる
                ScreenUtility.DisableSleep();

                // The Title-style download panel is shown here and hidden in the completion
                // callback, together with restoring sleep, before the caller's callback runs.
                var download = Common.Download.Show(Common.Download.Type.Title);
                this.StartCoroutine(this.WaitDownloadAsyncOperation(download, () =>
                {
                    ScreenUtility.EnableSleep();
                    Common.Download.Hide();
                    callback.NullSafeInvoke();
                }));
            }
            else
            {
                // With no download the callback runs at once: no panel, and sleep mode is not
                // touched.
                callback.NullSafeInvoke();
            }
        }

        /// <summary>
        /// 背景画像Controllerを取得する.
        /// </summary>
        /// <returns>背景画像Controller</returns>
        public BackgroundController GetBGController()
        {
            // Returns the serialized controller, which may be null.
            return this.bgController;
        }

        /// <summary>
        /// グローバルトランジションを追加する.
        /// </summary>
        /// <param name="transition">トランジション</param>
        public void AddTransitionAnimation(GlobalUITransition transition)
        {
            // Duplicates are not checked, so a transition added twice plays twice and needs two
            // removals.
            this.transitions.Add(transition);
        }

        /// <summary>シーン切り替え前アニメーションを破棄する.</summary>
        /// <param name="transition">トランジション</param>
        public void RemoveTransitionAnimation(GlobalUITransition transition)
        {
            // Removes only the first matching entry; a transition that was never added is ignored.
            this.transitions.Remove(transition);
        }

        /// <summary>
        /// 画面切り替え時のアニメーションを呼ぶ(切り替え先).
        /// </summary>
        /// <param name="subSceneTransitions">サブシーンのトランジション一覧</param>
        /// <param name="prev">1つ前のサブシーン.</param>
        /// <param name="current">現在のサブシーン.</param>
        public void PlayFadeInAnimation(List<UITransitionBase> subSceneTransitions, SubSceneBase prev, SubSceneBase current)
        {
            // サブシーンのトランジションと、グローバルトランジションを合わせて再生する
            var playTransitionList = new List<UITransitionBase>(subSceneTransitions);
            // Global transitions are checked against the previous and current screen, for example
            // a transition that only fades in when entering from a given screen.
            for (int i = 0; i < this.transitions.Count; i++)
            {
                if (this.transitions[i].IsPlayFadeIn(prev, current))
                {
                    playTransitionList.Add(this.transitions[i]);
                }
            }
            // Null entries, from either source, are skipped; fade-ins are only started, and
            // nothing waits for them to finish.
            for (var i = 0; i < playTransitionList.Count; ++i)
            {
                if (playTransitionList[i] != null)
                {
                    playTransitionList[i].FadeIn();
                }
            }
        }

        /// <summary>
        /// Plays the fade out animation.
        /// 画面切り替え時のアニメーションを行う(切り替え元).
        /// </summary>
        /// <param name="subSceneTransitions">サブシーンのトランジション一覧</param>
        /// <param name="current">現在のサブシーン</param>
        /// <param name="next">次のサブシーン</param>
        /// <returns>ICompleter完了コールバック.</returns>
        public ICompleter PlayFadeOutAnimation(List<UITransitionBase> subSceneTransitions, SubSceneBase current, SubSceneBase next)
        {
            // サブシーンのトランジションと、グローバルトランジションを合わせて再生する
            var transitionList = new List<UITransitionBase>(subSceneTransitions);
            // The list is built when this method is called, so transitions added or removed after
            // the call do not change what this fade-out plays.
            for (int i = 0; i < this.transitions.Count; i++)
            {
                if (this.transitions[i].IsPlayFadeOut(current, next))
                {
                    transitionList.Add(this.transitions[i]);
                }
            }

            // Fading starts only when the completer is run, for example when OnLeaving yields it.
            return new AsyncRunner.Completer((complete) =>
            {
                for (int i = 0; i < transitionList.Count; ++i)
                {
                    if (transitionList[i] != null)
                    {
                        transitionList[i].FadeOut();
                    }
                }
                // Completion is passed to FadeWait, so whoever awaits this completer resumes only
                // after every non-null transition reports IsDone.
                this.StartCoroutine(this.FadeWait(transitionList, complete));
            });
        }

        /// <summary>
        /// Android標準のバックキー処理.
        /// </summary>
        protected virtual void OnEscapeEvent()
        {
            // ショップ閲覧中の遷移をスキップ
            if (ShopDialogItem.IsShow)
            {
                // The back key does nothing while the shop item dialog is open.
                return;
            }

            // 開いているダイアログを閉じる
            if (Common.Dialog.Base.ExistAnyDialog())
            {
                // With any dialog open, the back key closes only the top dialog and does not
                // change screen.
                Common.Dialog.Base.CloseTopDialogByBackKey();
                return;
            }

            // シーン内にサブシーンがある場合はサブシーンを戻る
            if (Transition.GetSubSceneStack(this.currentScene).Count >= 2)
            {
                // A stack of two or more means a previous sub-screen exists; with [List, Detail]
                // the back key returns to List.
                this.OnEscapeSubSceneEvent();
            }
            else
            {
                // With one or no sub-screen in the history, back goes to the previous scene.
                this.OnEscapeSceneEvent();
            }
        }

        /// <summary>
        /// サブシーン間での戻る時のイベント.
        /// </summary>
        protected virtual void OnEscapeSubSceneEvent()
        {
            // サブシーンを戻る
            Transition.PopSubScene(this.currentScene);
            // The pop runs first, so this resolves to the screen now on top of the stack, or to
            // the scene's default screen if the stack is empty.
            var nextSubScene = this.GetLoadSubScene(this.currentScene);

            // Loads directly through LoadSubSceneCore, not LoadSubScene, so the screen being
            // returned to is not pushed onto the history again.
            this.LeavingSceneOrSubScene(nextSubScene, () =>
            {
                this.StartCoroutine(this.LoadSubSceneCore(nextSubScene, null));
            });
        }

        /// <summary>
        /// Android標準のバックキー処理(戻り先がタイトルの場合はゲーム終了).
        /// </summary>
        protected virtual void OnEscapeSceneEvent()
        {
            // The tutorial manager gets the back-scene action and decides whether and when to call
            // it.
            MainTutorialManager.Instance.TutorialSceneTransitionCheck(Transition.BackScene);
        }

        /// <summary>
        /// シーンを離れた時の演出.
        /// </summary>
        protected virtual void OnLeaveScene(string sceneName)
        {
            // NOTE ここにはわかりやす単純な演出を入れることが推奨されている。
            // データーマネージャーに触れてはいけない
        }

        /// <summary>
        /// シーンが初期化されたときに呼び出される処理を書く.
        /// </summary>
        protected virtual void OnAwake()
        {
        }

        /// <summary>
        /// シーンに置いて必要なデータをローカルから読み込む処理を書く.
        /// </summary>
        /// <returns>ICompleter完了コールバック.</returns>
        protected virtual ICompleter LoadDM()
        {
            // Returning null means there is no data to load: InitializeDM then shows no loading
            // panel and marks the DM ready at once.
            return null;
        }

        /// <summary>
        /// シーンに置いて変更が必要なデータをローカルへ書き込む処理を書く.
        /// </summary>
        /// <returns>ICompleter完了コールバック.</returns>
        protected virtual ICompleter SaveDM()
        {
            // Null means nothing to save; OnLeaving calls this only when the whole scene is being
            // left.
            return null;
        }

        /// <summary>
        /// シーンに置いて必要なアセットをダウンロードする処理を書く.
        /// </summary>
        /// <returns>AsyncOperation.</returns>
        protected virtual DownloadPackageOperation DownloadAssets()
        {
            // The returned operation goes into the shared download field and makes
            // WaitAsyncOperation show the Tips download panel.
            return null;
        }

        /// <summary>
        /// シーンに置いて必要なアセットをローカルから読み込む処理を書く.
        /// </summary>
        /// <returns>AsyncOperation.</returns>
        protected virtual IAsyncOperation LoadAssets()
        {
            // The result is passed to AddAsyncOperation, which drops null, so null means no load
            // to wait for.
            return null;
        }

        /// <summary>
        /// サブシーンがロードされた時の後処理を行う.
        /// </summary>
        /// <param name="subScene">サブシーン情報</param>
        protected virtual void OnLoadSubScene(SubScene subScene)
        {
        }

        /// <summary>
        /// ロードパネルで同時にロードさせたいAsyncOperationを追加する.
        /// </summary>
        /// <param name="asyncOperation">AsyncOperation</param>
        protected void AddAsyncOperation(IAsyncOperation asyncOperation)
        {
            // Null is dropped so the queue never holds an entry whose IsDone cannot be read.
            if (asyncOperation == null)
            {
                return;
            }
            // Only takes effect if a wait is pending: WaitLoadingAsyncOperation picks up entries
            // added while it is draining, because it checks the count on every loop.
            this.asyncOperationQueue.Enqueue(asyncOperation);
        }

        /// <summary>
        /// ダウンロードの終了待ち処理.
        /// </summary>
        /// <param name="download">ダウンロードパネル情報.</param>
        /// <param name="callback">終了時のコールバック.</param>
        /// <returns>コルーチン.</returns>
        private IEnumerator WaitDownloadAsyncOperation(Common.Download download, Action callback = null)
        {
            // When the field is null the coroutine goes straight to the callback, so it can be
            // called with nothing to wait for.
            if (this.downloadAsyncOperation != null)
            {
                // ひとまず1Frame待つ (OnAwake()が数フレームに渡って処理されることがあるのに対応)
                yield return null;

                // ダウンロードが完了するまでループ
                var progress = new Common.Download.ProgressObject();
                // Progress is updated after each yielded frame, so the panel shows the state from
                // the latest frame.
                while (!this.downloadAsyncOperation.IsDone)
                {
                    yield return null;
                    progress.Update(downloadAsyncOperation);
                    download.SetProgress(progress);
                }
                // Cleared before the final step so that a later WaitAsyncOperation does not open a
                // panel for a download that has already finished.
                this.downloadAsyncOperation = null;

                // ダウンロードされたことを通知し終えるまで完了しない
                progress.Finish();
                // The finished progress is pushed to the panel and given one more frame before the
                // callback, so the panel can show completion.
                download.SetProgress(progress);
                yield return null;
            }

            callback.NullSafeInvoke();
        }

        /// <summary>
        /// ロードの終了待ち処理.
        /// </summary>
        /// <param name="callback">処理終了コールバック.</param>
        /// <returns>コルーチン.</returns>
        private IEnumerator WaitLoadingAsyncOperation(Action callback = null)
        {
            // An empty queue runs the callback in the same frame, without showing the loading
            // panel.
            if (this.asyncOperationQueue.Count <= 0)
            {
                callback.NullSafeInvoke();
                yield break;
            }

            // The panel is shown once for the whole batch, not once per operation.
            Loading.Show(Loading.LoadingType.GuardedText);

            while (this.asyncOperationQueue.Count > 0)
            {
                // Operations are awaited one after another in queue order; a later one that
                // finishes early is only noticed when its turn comes.
                var operation = this.asyncOperationQueue.Dequeue();

                // キューに登録された順に待つ
                while (!operation.IsDone)
                {
                    yield return null;
                }

                // One more frame after each operation, so the minimum wait is one frame per queued
                // entry.
                yield return null;
            }

            // Hidden once at the end, balancing the single Show above.
            Loading.Hide(Loading.LoadingType.GuardedText);

            callback.NullSafeInvoke();
        }

        /// <summary>ダウンロード及びロードの終了待ち処理.</summary>
        /// <param name="callback">処理終了コールバック.</param>
        /// <returns>コルーチン.</returns>
        private IEnumerator WaitAsyncOperation(Action callback)
        {
            // The Tips-style panel is shown only when a download is pending; it is not hidden
            // here, and the caller's completion code hides it.
            if (this.downloadAsyncOperation != null)
            {
                Common.Download donwload = Common.Download.Show(Common.Download.Type.Tips);
                // Nested StartCoroutine waits for the download to end before the loading queue is
                // awaited; the caller's callback goes only to the loading step.
                yield return this.StartCoroutine(this.WaitDownloadAsyncOperation(donwload));
            }
            yield return this.StartCoroutine(this.WaitLoadingAsyncOperation(callback));
        }

        /// <summary>
        /// 初期化処理.
        /// </summary>
        private void Awake()
        {
            // Exceptions reported to the main-thread dispatcher are rethrown rather than handled.
            Jackpot.MainThreadDispatcher.ExceptionCallback = new Action<Exception>(e => { throw e; });

            // Cleared so a resume flag cannot carry over into this scene's first Update.
            this.checkTime = false;
            // 始動の前提情報の確定が完了しているかチェック
            if (!Intro.Intro.Initialized)
            {
                // 開始シーン
                string startSceneName = SceneManager.GetActiveScene().name;

                // 始動の前提情報を確定するためにIntroシーンに戻る
                Intro.Intro.LoadIntroScene(SceneInfo.GetSceneInfo(startSceneName));
            }
            else
            {
                // UserEvent
                Penguin.UserEvent.Logger.Initialize();
                // Must run before OnAwake: it sets currentScene and the scene controller that
                // OnAwake and the BGM check below read.
                this.InitializeTransition();
                // Derived setup runs before the BGM, tap-effect and AfterOnAwake steps.
                this.OnAwake();

                // BGM処理
                if (this.currentScene == SceneInfo.Home || this.currentScene == SceneInfo.Story || this.currentScene == SceneInfo.LivePerformance)
                {
                    // For Story and LivePerformance this call stops the music, because
                    // PlaySceneBgm stops music for those scenes.
                    this.PlaySceneBgm(null);
                }
                // タップエフェクトの表示設定
                if (Penguin.View.Common.Effect.TapEffect.IsShowEffect != null)
                {
                    // The tap effect is shown everywhere except the scenes in
                    // HideTapEffectSceneList, for example off on Title and on Home.
                    Penguin.View.Common.Effect.TapEffect.IsShowEffect.Value = !HideTapEffectSceneList.Contains(this.currentScene);
                }

                // Data and asset loading start only after all the synchronous setup above has
                // finished.
                Runner.Run(this.AfterOnAwake());
            }
        }

        /// <summary>
        /// Update処理.
        /// </summary>
        private void Update()
        {
            //Scene復帰時対応
            if (this.checkTime)
            {
                // Cleared before syncing, so one resume leads to at most one sync check.
                this.checkTime = false;
                if (TimeDM.NeedSyncTime)
                {
                    TimeDM.SyncTime();
                }
            }
        }

        /// <summary>
        /// 初期化処理(DMの初期化処理).
        /// </summary>
        /// <returns>ICompleter完了コールバック.</returns>
        private IEnumerator<ICompleter> InitializeDM()
        {
            // A null result skips the loading panel; the DM is marked ready either way once this
            // coroutine ends.
            ICompleter loadDMCompleter = this.LoadDM();
            if (loadDMCompleter != null)
            {
                Loading.Show(Loading.LoadingType.GuardedText);

                // Yielding the completer suspends this runner until the derived class's data load
                // finishes.
                yield return loadDMCompleter;

                Loading.Hide(Loading.LoadingType.GuardedText);
            }

            // Set only after the load completes, so readers of IsDMReady see false while the data
            // is still loading.
            this.IsDMReady = true;
        }

        /// <summary>
        /// 離れる前の処理.
        /// 遷移アニメーション/必要情報の保存/必要アセットの解放.
        /// </summary>
        /// <param name="nextSubScene">遷移先の画面、遷移先のサブシーン.</param>
        /// <param name="callback">処理終了コールバック.</param>
        /// <returns>ICompleter完了コールバック.</returns>
        private IEnumerator<ICompleter> OnLeaving(SubScene nextSubScene, Action callback)
        {
            // The guarded loading panel stays up for the whole fade and save sequence and is
            // hidden before the callback.
            Loading.Show(Loading.LoadingType.Guarded);

            // 離れる前のサブシーンに対する処理.
            if (this.subSceneController != null)
            {
                var currentSubSceneBase = this.subSceneController.GetActiveSubScene();
                if (currentSubSceneBase != null)
                {
                    // A null next screen means the whole scene is being left, so the fade-out is
                    // given no target sub-screen.
                    SubSceneBase nextSubSceneBase = nextSubScene != null ? this.subSceneController.GetSubSceneBaseByName(nextSubScene.Info.SubSceneName) : null;
                    // Fade first, then save, in that order; each yield waits for its completer to
                    // finish.
                    yield return this.PlayFadeOutAnimation(currentSubSceneBase.Transitions, currentSubSceneBase, nextSubSceneBase);
                    // The current sub-screen's data is saved on every leave, whether to another
                    // sub-screen or out of the scene.
                    yield return currentSubSceneBase.SaveDM();

                    if (nextSubScene == null)
                    {
                        // Unload runs only when leaving the scene; moving between sub-screens
                        // keeps the current one loaded.
                        currentSubSceneBase.OnUnload();
                    }
                }
            }

            // 画面を離れる場合の終了処理をする.
            if (nextSubScene == null)
            {
                // Scene-level data is saved only when the whole scene is being left, after the
                // sub-screen has saved its own.
                yield return this.SaveDM();
            }

            // The guard is lifted before the callback, so back-key handling and taps work again
            // when the next step starts.
            Loading.Hide(Loading.LoadingType.Guarded);

            // 終了
            callback.NullSafeInvoke();
        }

        /// <summary>
        /// Awake後の処理.
        /// </summary>
        /// <returns>ICompleter完了コールバック.</returns>
        private IEnumerator<ICompleter> AfterOnAwake()
        {
            // Tells the scene controller that loading has begun; OnLoadComplete is called later
            // from LoadSubSceneCore.
            this.sceneController.OnLoadStart();

            // 初期化処理
            yield return new Runner(this.InitializeDM());

            // アセットダウンロードの開始
            this.downloadAsyncOperation = this.DownloadAssets();
            // 画像等のアセットロード開始
            this.AddAsyncOperation(this.LoadAssets());

            // ロードパネルの表示開始と背景画像の読み込みを開始
            Loading loading = null;

            // The extra loading panel appears only when there is no download and at least one
            // asset load is queued; it is hidden once the first sub-screen has loaded.
            if (this.downloadAsyncOperation == null && this.asyncOperationQueue.Count > 0)
            {
                // ダウンロードが必要ない場合はロード待ちのフィードバックを表示
                loading = Common.Loading.Show(Common.Loading.LoadingType.GuardedText);
            }

            // ダウンロードとロードの終了待と次の処理
            this.StartCoroutine(this.WaitAsyncOperation(() =>
            {
                // The first screen is chosen from the transition history first, then from the
                // scene's default, and it is not pushed onto the history here.
                this.StartCoroutine(this.LoadSubSceneCore(this.GetLoadSubScene(this.currentScene), () =>
                {
                    // The hide runs only if this method showed the panel above.
                    if (loading != null)
                    {
                        Loading.Hide(Loading.LoadingType.GuardedText);
                    }
                }));
            }));
        }

        /// <summary>
        /// 読み込むサブシーンを取得する.
        /// </summary>
        /// <param name="currentScene">現在のシーン.</param>
        /// <returns>読み込む画面.</returns>
        private SubScene GetLoadSubScene(SceneInfo currentScene)
        {
            // NOTE 初回ログイン時は遷移情報が残っているため、遷移情報が優先して使用される。

            var topSubScene = Transition.GetTopSubScene(currentScene);

            // Nothing in the history for this scene, so it falls back to the scene's default
            // sub-screen.
            if (topSubScene == null)
            {
                // 遷移情報が取れなかった時は、サブシーン情報から直接取得する
                var topSubScenenInfo = SubSceneInfo.GetDefaultSubSceneInfo(currentScene.Name);
                if (topSubScenenInfo != null)
                {
                    // Built without a parameter, so a default screen's Setup receives null.
                    topSubScene = new SubScene(topSubScenenInfo);
                }
            }

            // May return null when the scene has neither history nor a default; LoadSubSceneCore
            // treats that as a scene without sub-screens.
            return topSubScene;
        }

        /// <summary>
        /// シーン遷移を初期化する.
        /// </summary>
        private void InitializeTransition()
        {
            // StackableSceneManagerの生成
            var stackableSceneManager = Jigbox.SceneTransition.StackableSceneManager.Instance;

            // 現在有効なシーン.
            var sceneName = SceneManager.GetActiveScene().name;
            // All later scene comparisons, the BGM choice and the history lookups go through this
            // value.
            this.currentScene = SceneInfo.GetSceneInfo(sceneName);

            // シーンコントローラ
            if (this.sceneController == null)
            {
                // Lookup order: the serialized field, then a component on this object, then a
                // newly added SimpleSceneController.
                this.sceneController = this.GetComponent<SceneController>();

                if (this.sceneController == null)
                {
                    this.sceneController = this.gameObject.AddComponent<SimpleSceneController>();
                }
            }
            // Can only fail if adding the fallback component also failed.
            PeLogger.Assert(this.sceneController != null, "Scene Controller is Missing.");

            // サブシーン用コントローラー
            if (this.subSceneController == null)
            {
                // No fallback is added; a scene without this component has no sub-screens.
                this.subSceneController = this.gameObject.GetComponent<SubSceneController>();
            }
            if (this.subSceneController != null)
            {
                // Initialized before OnAwake so derived classes can use the sub-screens.
                this.subSceneController.Initialize();
            }

            // エスケープメソッドを紐づける.
            this.sceneController.EntryPoint = this;
            // Hardware back presses reach this handler, which filters them before calling
            // OnEscapeEvent.
            this.sceneController.EscapeEvent = () =>
            {
                // Back is ignored while the guarded loading panel is up, for example during
                // OnLeaving.
                if (Loading.IsGuarded)
                {
                    return;
                }
                // While the logged-in main tutorial is playing and not waiting on a dialog, back
                // presses the tutorial's focus button instead of navigating.
                if (Auth.IsLoggedIn && TutorialMainPlayDM.IsTutorial() && MainTutorialManager.Instance.IsPlaying && !MainTutorialManager.Instance.IsDialogWaiting)
                {
                    MainTutorialManager.Instance.ClickFocusButton();
                    return;
                }
                this.OnEscapeEvent();
            };
            // Resume only sets checkTime, so the time sync happens in the next Update.
            this.sceneController.ResumeEvent = this.OnResume;
            // Runs when the scene's exit transition has finished: the derived hook first, then
            // beat callbacks are cleared and all sounds resumed.
            this.sceneController.FinishSceneOutTransitionEvent = (str) =>
            {
                this.OnLeaveScene(str);
                Sound.Instance.BeatSyncInstance.ClearAllCallbacks();
                Sound.Instance.ResumeAll();
            };
        }

        /// <summary>
        /// サブシーンの遷移処理.
        /// </summary>
        /// <param name="subScene">遷移するサブシーン情報.</param>
        /// <param name="callback">遷移完了後のコールバック.</param>
        /// <returns>コルーチン.</returns>
        private IEnumerator LoadSubSceneCore(SubScene subScene, Action callback = null)
        {
            // Falls back to the no-sub-screen path when there is no target, no controller, or a
            // name this controller does not know.
            if (subScene == null || this.subSceneController == null || !this.subSceneController.IsValidSubSceneName(subScene.Info.SubSceneName))
            {
                // サブシーンがない場合の処理
                if (this.bgController != null)
                {
                    // Scenes without sub-screens show BackgroundImage directly; the sub-screen
                    // path sets the background through the controller instead.
                    this.bgController.SetImage(this.BackgroundImage);
                }

                Common.Download.Hide();
                callback.NullSafeInvoke();
                this.sceneController.OnLoadComplete();

                // BGM is played here only when the scene defines no sub-screens at all.
                if (!SubSceneInfo.HasSubScene(this.currentScene.Name))
                {
                    this.PlaySceneBgm(null);
                }

                ViewObserver.Instance.Notify(ObserveType.GlobalMenu);
                BGMRestarter.Stop();

                callback.NullSafeInvoke();
                this.sceneController.OnLoadComplete();

                yield break;
            }

            // サブシーンがある場合
            // 遷移前のサブシーン
            var beforeSubSceneBase = this.subSceneController.GetActiveSubScene();
            // SubSceneそのもの
            var nextSubSceneBase = this.subSceneController.GetSubSceneBaseByName(subScene.Info.SubSceneName);

            // A new transition is started only when none is running; if one is already in
            // progress, for example from a scene change, it is reused.
            if (!Jigbox.SceneTransition.SceneTransitionManager.Instance.IsTransition)
            {
                var transition1 = Jigbox.SceneTransition.SceneTransitionManager.Instance.CreateTransition(nextSubSceneBase.TransitionAssetPath);
                transition1.SetLoadAction(string.Empty, null);
                Jigbox.SceneTransition.SceneTransitionManager.Instance.Begin(transition1);
            }

            // Activation waits until the transition reports it is ready to load, so the switch is
            // hidden behind it.
            while (!Jigbox.SceneTransition.SceneTransitionManager.Instance.IsReadyLoadScene)
            {
                yield return null;
            }

            // フェードアウトが完了してなかったとしてもBeatを切っておく
            Sound.Instance.BeatSyncInstance.ClearAllCallbacks();

            // サブシーンをロードする
            this.subSceneController.ActivateSubScene(subScene);
            // Setup gets the parameter passed with the SubScene before its LoadDM runs, so the
            // data load can depend on it.
            nextSubSceneBase.Setup(subScene.Param);

            // 初期化
            ICompleter loadDMCompleter = nextSubSceneBase.LoadDM();
            if (loadDMCompleter != null)
            {
                Loading.Show(Loading.LoadingType.GuardedText);
                // Started by hand and polled frame by frame, because this is a Unity coroutine and
                // not an ICompleter runner.
                loadDMCompleter.RunTask();

                while (!loadDMCompleter.IsCompleted)
                {
                    yield return null;
                }

                // BGM and asset loading start only after the data has loaded.
                Loading.Hide(Loading.LoadingType.GuardedText);
            }

            // BGM読み込み
            this.PlaySceneBgm(nextSubSceneBase);

            // アセットダウンロードの開始
            this.downloadAsyncOperation = nextSubSceneBase.DownloadAssets();
            // 画像等のアセットロード開始
            this.AddAsyncOperation(nextSubSceneBase.LoadAssets());

            // Completion steps run only after the download and every queued load have finished.
            this.StartCoroutine(this.WaitAsyncOperation(() =>
            {
                // サブシーンの背景処理
                this.subSceneController.SetupBackgroundImage(this.bgController, this.BackgroundImage);
                // Hides any download panel that WaitAsyncOperation showed.
                Common.Download.Hide();

                ViewObserver.Instance.Notify(ObserveType.GlobalMenu);
                // Each sub-screen decides whether loading it stops the BGM restarter.
                if (nextSubSceneBase.StopBGMRestarterOnLoad)
                {
                    BGMRestarter.Stop();
                }

                // The caller's callback runs before OnLoad and the fade-in, so a panel that
                // AfterOnAwake showed is hidden first.
                callback.NullSafeInvoke();

                // OnLoad and then OnLoadSubScene run only after background and assets are ready.
                nextSubSceneBase.OnLoad();

                // 後ろの処理
                this.OnLoadSubScene(subScene);

                // Delayed one frame so the tutorial, mission guide and fade-in start after the
                // load work of this frame.
                Jackpot.Scheduler.DelayFrame(() =>
                {
                    // Listed sub-screens, and any sub-screen in the StorySelect scene, skip the
                    // automatic tutorial dialogs; all others open them for this sub-screen.
                    if (subScene.Info != SubSceneInfo.Home &&
                        subScene.Info != SubSceneInfo.LiveMusicSelect &&
                        subScene.Info != SubSceneInfo.LiveDeckSelect &&
                        subScene.Info != SubSceneInfo.LiveResult &&
                        subScene.Info != SubSceneInfo.UserReward &&
                        subScene.Info != SubSceneInfo.CardExperience &&
                        subScene.Info.SceneName != SceneInfo.StorySelect.Name &&
                        subScene.Info != SubSceneInfo.HeartLink)
                    {
                        // Run and not awaited, so the fade-in and OnLoadComplete below do not wait
                        // for the dialogs to close.
                        ICompleter tutorialDialog = this.OpenTutorialDialogs(subScene.Info);
                        tutorialDialog.RunTask();
                    }
                    // The mission guide is started for every sub-screen, including the excluded
                    // ones.
                    MainTutorialManager.Instance.StartMissionGuide(subScene.Info, this.transform);

                    // フェードイン
                    this.PlayFadeInAnimation(nextSubSceneBase.Transitions, beforeSubSceneBase, nextSubSceneBase);

                    // Reported last, once the fade-in has started.
                    this.sceneController.OnLoadComplete();
                });
            }));
        }

        /// <summary>
        /// シーンに合わせたBGMを再生する.
        /// サブシーンでBGMが設定されている場合は、サブシーンの設定が優先.
        /// 再生するBGMがない場合はBGMを停止する.
        /// </summary>
        /// <param name="subScene">遷移先のサブシーン.</param>
        private void PlaySceneBgm(SubSceneBase subScene)
        {
            // NOTE サブシーンには、サブシーンごとにBGMを流すをつもりがあったため、 SoundCueInfoを利用しています。
            // SceneInfoから音声の参照先を引くために、SoundCueInfoを持っています。
            if (this.currentScene == SceneInfo.Story || this.currentScene == SceneInfo.LivePerformance)
            {
                // Story and LivePerformance always stop the music, whatever the scene or
                // sub-screen BGM settings.
                Sound.Instance.Stop(SoundCategory.Music, false);
                return;
            }

            // Either the scene or the target sub-screen can block any change, leaving the current
            // music as it is.
            if (this.DisableBgmUpdate || (subScene != null && subScene.DisableBgmUpdate))
            {
                return;
            }

            // With no scene BGM and no sub-screen BGM the music stops; with a scene BGM only, the
            // scene BGM is used.
            if (this.SceneBgm == null)
            {
                // サブシーンがない、またはサブシーンのBGMが設定されていない場合
                if (subScene == null || subScene.SubSceneBgm == null)
                {
                    Sound.Instance.Stop(SoundCategory.Music, false);
                    return;
                }
            }
            // The sub-screen's cue takes priority: scene X with sub-screen Y plays Y, and scene X
            // with no sub-screen cue plays X.
            SoundCueInfo sceneBgmCue = (subScene != null && subScene.SubSceneBgm != null) ? subScene.SubSceneBgm : this.SceneBgm;
            // An already playing cue is not restarted, so moving between sub-screens that share a
            // BGM does not interrupt it.
            if (Sound.Instance.IsPlaying(sceneBgmCue))
            {
                return;
            }
            Sound.Instance.Play(sceneBgmCue);
        }

        /// <summary>
        /// レジューム処理.
        /// </summary>
        private void OnResume()
        {
            // 復帰したら、時間合わせをする
            this.checkTime = true;
        }

        /// <summary>
        /// Polls every frame until each non-null transition reports IsDone, then runs the callback.
        /// </summary>
        private IEnumerator FadeWait(List<UITransitionBase> transitionList, Action callback)
        {
            var isDone = false;
            while (!isDone)
            {
                // The first check happens only after one frame, so even an empty or all-null list
                // completes one frame later.
                yield return null;

                isDone = true;
                for (int i = 0; i < transitionList.Count; i++)
                {
                    // Null entries count as done, matching their being skipped when the fades
                    // started.
                    if (transitionList[i] != null && !transitionList[i].IsDone)
                    {
                        isDone = false;
                        break;
                    }
                }
            }
            // Runs once, after all transitions have finished; a transition that never reports
            // IsDone keeps this coroutine waiting.
            callback.NullSafeInvoke();
        }
    }
}
