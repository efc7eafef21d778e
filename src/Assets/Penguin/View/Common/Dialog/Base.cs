/*
 * Manages modal dialogs built from prefabs. Static state holds three lazily created layer parents,
 * two newest-first stacks (ordinary and system dialogs), a FIFO queue of postponed requests, and
 * one shared barrier and blur object. Open, SystemOpen and SuspendOrOpen go through Show, which
 * instantiates the prefab and calls Setup. One frame later Setup orders the layers and runs
 * Prepare, which loads, downloads, plays the open animation and finally moves the dialog to Idle.
 * Closing goes through CloseAnimationStart or CloseImmediately into OnCloseAnimationEnd, which
 * destroys the object and then shows a queued dialog, reorders the survivors, or tears down the
 * shared objects once no dialog remains.
 */
namespace Penguin.View.Common.Dialog
{
    using Jackpot;
    using Penguin.AsyncRunner;
    using static Penguin.Loader.PackageManager;
    using Penguin.View.Common.Canvas;
    using Penguin.View.Common.Effect;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    using UnityEngine.UI;

    public abstract class Base : ViewBase
    {
        /// <summary>
        /// Drives Close and the preparation coroutines. Idle is the default before preparation
        /// starts and the value again once the open animation finishes. Preparing covers the load
        /// and download phases, and leaving it cancels the pending open.
        /// </summary>
        public enum AnimationState
        {
            Idle,
            Preparing,
            Showing,
            Closing,
        }

        private static readonly string OpenAnimationKey = "OpenAnimation";
        private static readonly string CloseAnimationKey = "CloseAnimation";
        private static readonly Color DefaultBackgroundColor = new Color(0f, 0f, 0f, 0.6f);

        /// <summary>
        /// The barrier and blur are shared by every open dialog and live in currentDialogParent;
        /// AllDialogClosed destroys them and resets them to null.
        /// </summary>
        private static GameObject barrier = null;
        private static GameObject blur = null;
        private static RectTransform stackableDialogParent = null;
        private static RectTransform currentDialogParent = null;
        private static RectTransform systemDialogParent = null;
        /// <summary>
        /// In both stacks index 0 is the topmost dialog, because Setup inserts at the front.
        /// </summary>
        private static List<Base> visibleDialogStack = new List<Base>();
        private static List<Base> systemDialogStack = new List<Base>();
        /// <summary>
        /// Holds SuspendOrOpen requests in arrival order until no visible dialog is suspendable;
        /// OnCloseAnimationEnd shows them one at a time.
        /// </summary>
        private static Queue<RequestDialogData> suspendableQueue = new Queue<RequestDialogData>();

        [SerializeField]
        private Animator dialogAnimator;

        [SerializeField]
        private Material barrierMaterial = null;

        /// <summary>
        /// Stays null until the first Show creates it under the forefront canvas.
        /// </summary>
        public static RectTransform SystemDialogParent
        {
            get
            {
                return systemDialogParent;
            }
        }

        /// <summary>
        /// Starts at Idle, the enum default, until Prepare sets Preparing.
        /// </summary>
        private AnimationState state;
        private DownloadPackageOperation downloadAsyncOperation = null;
        private bool isDownloadOverlayShown = false;

        public RequestDialogData Request { get; private set; }

        /// <summary>
        /// The first dialog's own values decide the blur and grey tint; later dialogs recompute
        /// them across both stacks in CreateBarrier and CreateBlur.
        /// </summary>
        protected virtual bool BackgroundBlur { get { return true; } }

        protected virtual bool BackgroundGrayout { get { return true; } }

        /// <summary>
        /// ダイアログを開く
        /// </summary>
        public static Base Open(GameObject prefab, IMemory parameters = null)
        {
            return Show(new RequestDialogData(prefab, false, false, parameters));
        }

        /// <summary>
        /// システムダイアログを開く
        /// </summary>
        public static Base SystemOpen(GameObject prefab, IMemory parameters = null)
        {
            return Show(new RequestDialogData(prefab, false, true, parameters));
        }

        /// <summary>
        /// 表示中のダイアログがなければダイアログを開き、1つでも閉じれていないダイアログがあれば、
        /// 最後に閉じたダイアログに対して、自分自身を登録する
        /// </summary>
        public static void SuspendOrOpen(GameObject prefab, IMemory parameters)
        {
            // A request made here is marked suspendable; that mark is what makes later
            // SuspendOrOpen calls queue behind it.
            var request = new RequestDialogData(prefab, true, false, parameters);

            // Only the ordinary stack is checked, so system dialogs never postpone a request.
            // Example: if the only visible dialog came from Open, this opens at once; if a dialog
            // from SuspendOrOpen is still visible, the request waits in the queue.
            if (visibleDialogStack.Count == 0 || !visibleDialogStack.Any(x => x.Request.Suspendable))
            {
                Show(request);
                return;
            }

            suspendableQueue.Enqueue(request);
        }

        /// <summary>
        /// 全ダイアログを閉じる
        /// </summary>
        public static void CloseAll()
        {
            // ダイアログが残っているのに全て閉じる場合はクリアしておかないとまずい
            suspendableQueue.Clear();

            // Works on a copy because CloseImmediately removes each dialog from the live stacks
            // while the loop runs; system dialogs come first.
            List<Base> list = new List<Base>(systemDialogStack);
            list.AddRange(visibleDialogStack);

            for (int i = 0; i < list.Count; ++i)
            {
                if (list[i] != null)
                {
                    list[i].CloseImmediately();
                }
            }
            visibleDialogStack.Clear();
        }

        /// <summary>
        /// いずれかのダイアログが存在しているかどうか
        /// </summary>
        public static bool ExistAnyDialog()
        {
            return systemDialogStack.Count > 0 || visibleDialogStack.Count > 0;
        }

        /// <summary>
        /// サスペンド中のダイアログがあるかどうか
        /// </summary>
        public static bool ExistAnySuspendDialog()
        {
            return suspendableQueue.Count > 0;
        }

        /// <summary>
        /// BackKeyイベントを一番上のダイアログに通知
        /// </summary>
        public static void CloseTopDialogByBackKey()
        {
            // System dialogs take priority, and index 0 is the newest one.
            if (systemDialogStack.Count > 0)
            {
                systemDialogStack[0].OnBackKey();
            }
            else if (visibleDialogStack.Count > 0)
            {
                visibleDialogStack[0].OnBackKey();
            }
        }

        /// <summary>
        /// 閉じる
        /// </summary>
        public void Close()
        {
            // The dialog leaves its stack before any state check, so it stops counting as open
            // even when a close is already in progress.
            if (systemDialogStack.Contains(this))
            {
                systemDialogStack.Remove(this);
            }
            else if (visibleDialogStack.Contains(this))
            {
                visibleDialogStack.Remove(this);
            }

            if (state == AnimationState.Closing)
            {
                return;
            }
            else if (state == AnimationState.Preparing)
            {
                CloseImmediately();
                return;
            }
            else if (state == AnimationState.Showing)
            {
                // Interrupting the open animation: the animator is disabled and the state reset,
                // so the close animation starts from a known state.
                if (dialogAnimator != null)
                {
                    dialogAnimator.enabled = false;
                }
                state = AnimationState.Idle;
            }
            CloseAnimationStart();
        }

        /// <summary>
        /// 指定されたダイアログが実行中する前のダイアログをまで閉じる
        /// </summary>
        public void CloseUntil(Base dialog)
        {
            // Closes the target and every dialog stacked above it, except the topmost one. Those
            // close without animation, from the top down. The topmost dialog then closes with its
            // animation. Example: visible stack [A, B, C] with no system dialogs, CloseUntil(C): A
            // is current and visibleIndex is 1, so B and then C close immediately, then A.Close()
            // runs.
            if (!systemDialogStack.Contains(dialog) && !visibleDialogStack.Contains(dialog))
            {
                return;
            }

            Base currentDialog;
            int visibleIndex;
            if (systemDialogStack.Count > 0)
            {
                currentDialog = systemDialogStack[0];
                // When a system dialog is on top it is the current dialog, so the visible stack is
                // cleared from index 0; otherwise index 0 of that stack is the current dialog and
                // must be skipped.
                visibleIndex = 0;
            }
            else
            {
                currentDialog = visibleDialogStack[0];
                visibleIndex = 1;
            }

            if (currentDialog == dialog)
            {
                currentDialog.Close();
                return;
            }

            while (systemDialogStack.Count > 1)
            {
                var dialog2 = systemDialogStack[1];
                // CloseImmediately removes the entry, so index 1 now holds the next dialog below
                // and the loop moves downward.
                dialog2.CloseImmediately();

                if (dialog2 == dialog)
                {
                    currentDialog.Close();
                    return;
                }
            }

            while (visibleDialogStack.Count > visibleIndex)
            {
                var dialog3 = visibleDialogStack[visibleIndex];
                dialog3.CloseImmediately();

                if (dialog3 == dialog)
                {
                    currentDialog.Close();
                    return;
                }
            }
        }

        /// <summary>
        /// 閉じる
        /// </summary>
        public void CloseImmediately()
        {
            if (systemDialogStack.Contains(this))
            {
                systemDialogStack.Remove(this);
            }
            else if (visibleDialogStack.Contains(this))
            {
                visibleDialogStack.Remove(this);
            }

            if (state == AnimationState.Showing || state == AnimationState.Closing)
            {
                if (this.dialogAnimator != null)
                {
                    this.dialogAnimator.enabled = false;
                }
                state = AnimationState.Idle;
            }
            // Setting Closing before teardown stops any preparation coroutine that checks for
            // Preparing from going on to open the dialog.
            state = AnimationState.Closing;
            OnCloseAnimationEnd();
        }

        /// <summary>
        /// A non-null completer is yielded by Prepare before downloads and asset loading begin;
        /// null is the default.
        /// </summary>
        protected virtual ICompleter LoadDM()
        {
            return null;
        }

        /// <summary>
        /// ダウンロードを行う
        /// </summary>
        protected virtual DownloadPackageOperation DownloadAssets()
        {
            return null;
        }

        /// <summary>
        /// A non-null operation shows the guarded loading overlay until it completes or the dialog
        /// stops preparing.
        /// </summary>
        protected virtual IAsyncOperation LoadAssets()
        {
            return null;
        }

        /// <summary>
        /// ダイアログが作成された時に呼ばれる
        /// </summary>
        protected virtual void OnCreate() { }

        /// <summary>
        /// ダイアログが再アクティブになった時に呼ばれる
        /// </summary>
        protected virtual void OnReactive() { }

        /// <summary>
        /// ダイアログが開いた時に呼ばれる
        /// </summary>
        protected virtual void OnOpen() { }

        /// <summary>
        /// ダイアログが閉じた時に呼ばれる
        /// </summary>
        protected virtual void OnClose() { }

        /// <summary>
        /// バックキーが押された時に呼ばれる
        /// </summary>
        protected virtual void OnBackKey()
        {
            // Ignores the back key until the current animation on layer 0 has played past its end,
            // so an open or close animation is not cut short.
            if (IsDialogAnimationEnd() == false)
            {
                return;
            }

            Close();
        }

        /// <summary>
        /// ダイアログアニメーションが終了しているかどうか
        /// </summary>
        protected bool IsDialogAnimationEnd()
        {
            // normalizedTime counts completed plays, so 1.2 means the state has run past its end
            // and returns true, while 0.5 is still mid-animation; no animator counts as finished.
            return dialogAnimator == null || dialogAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime > 1.0f;
        }

        private static Base Show(RequestDialogData request)
        {
            // stackableParentはstackableDialogParentの親
            if (stackableDialogParent == null)
            {
                var semifrontCanvas = SingletonMonoBehaviour<SemifrontCanvas>.Instance.Canvas;
                if (semifrontCanvas != null)
                {
                    // stackableDialogParentの作成
                    var go = new GameObject("Dialog");
                    stackableDialogParent = go.AddComponent<RectTransform>();
                    stackableDialogParent.SetParent(semifrontCanvas.transform, false);
                    stackableDialogParent.anchorMin = Vector2.zero;
                    stackableDialogParent.anchorMax = Vector2.one;
                    stackableDialogParent.offsetMin = Vector2.zero;
                    stackableDialogParent.offsetMax = Vector2.zero;
                }
            }

            // forefrontParentはcurrentDialogParentの親
            if (currentDialogParent == null)
            {
                var forefrontCanvas = SingletonMonoBehaviour<ForefrontCanvas>.Instance.Canvas;
                if (forefrontCanvas != null)
                {
                    // currentDialogParentの作成
                    var go = new GameObject("Dialog");
                    currentDialogParent = go.AddComponent<RectTransform>();
                    currentDialogParent.SetParent(forefrontCanvas.transform, false);
                    currentDialogParent.anchorMin = Vector2.zero;
                    currentDialogParent.anchorMax = Vector2.one;
                    currentDialogParent.offsetMin = Vector2.zero;
                    currentDialogParent.offsetMax = Vector2.zero;
                }
            }

            // forefrontParentはSystemDialogParentの親
            if (systemDialogParent == null)
            {
                var forefrontCanvas = SingletonMonoBehaviour<ForefrontCanvas>.Instance.Canvas;
                if (forefrontCanvas != null)
                {
                    // SystemDialogParentの作成
                    var go = new GameObject("SystemDialog");
                    systemDialogParent = go.AddComponent<RectTransform>();
                    systemDialogParent.SetParent(forefrontCanvas.transform, false);
                    systemDialogParent.anchorMin = Vector2.zero;
                    systemDialogParent.anchorMax = Vector2.one;
                    systemDialogParent.offsetMin = Vector2.zero;
                    systemDialogParent.offsetMax = Vector2.zero;
                }
            }

            // systemDialogは手前のForefrontCanvasにいれる
            PeLogger.Assert(stackableDialogParent != null && currentDialogParent != null, "Cannot find dialog parent");
            // The prefab must carry a Base component, since GetComponent below is used without a
            // null check.
            var dialogGO = UnityEngine.Object.Instantiate(request.Prefab);

            if (request.SystemDialog)
            {
                dialogGO.transform.SetParent(systemDialogParent, false);
            }
            else
            {
                dialogGO.transform.SetParent(currentDialogParent, false);
            }
            // Moving the system parent to the end of the forefront canvas draws system dialogs
            // above currentDialogParent and its barrier.
            systemDialogParent.SetAsLastSibling();

            var dialogBase = dialogGO.GetComponent<Base>();
            dialogBase.Request = request;
            dialogBase.Setup();
            return dialogBase;
        }

        private void Setup()
        {
            if (this.dialogAnimator == null)
            {
                this.dialogAnimator = this.gameObject.GetComponent<Animator>();
            }

            if (this.gameObject.activeInHierarchy == false)
            {
                this.gameObject.SetActive(true);
            }

            if (this.dialogAnimator != null)
            {
                this.dialogAnimator.enabled = false;
            }
            // Near-zero scale keeps the dialog invisible during the frame delay and preparation;
            // OnOpenAnimationEnd or the open animation brings it to full size.
            this.transform.localScale = new Vector3(0.001f, 0.001f, 1);

            if (Request.SystemDialog)
            {
                systemDialogStack.Insert(0, this);
            }
            else
            {
                visibleDialogStack.Insert(0, this);
            }

            // OnCreate runs after the dialog is on its stack, so the barrier and blur checks below
            // already count it.
            OnCreate();

            CreateBarrier();
            CreateBlur();

            // Waiting a frame lets the new instance initialise before layers are reordered and
            // preparation starts.
            Scheduler.DelayFrame(() =>
            {
                ArrangeDepth();
                Runner.Run(Prepare(() =>
                {
                    OnOpen();
                    OpenAnimationStart();
                }));
            });
        }

        private void CreateBarrier()
        {
            if (barrier == null)
            {
                // バリア作成
                barrier = new GameObject("Barrier", typeof(RectTransform));
                barrier.transform.SetParent(currentDialogParent, false);
                var image = barrier.AddComponent<Image>();
                // The first dialog alone sets the tint; later calls recompute it below.
                image.color = BackgroundGrayout ? DefaultBackgroundColor : Color.clear;
                // As a raycast target the full-screen image swallows input aimed at anything
                // behind the dialogs.
                image.raycastTarget = true;
                // barrierのサイズを指定
                var rect = barrier.transform as RectTransform;
                rect.anchorMin = Vector2.zero;
                rect.anchorMax = Vector2.one;
                rect.offsetMin = Vector2.zero;
                rect.offsetMax = Vector2.zero;
            }
            else
            {
                var barrierImage = barrier.GetComponent<Image>();
                // Grey if any open dialog in either stack asks for it, clear otherwise.
                barrierImage.color = visibleDialogStack.Any(x => x.BackgroundGrayout) || systemDialogStack.Any(x => x.BackgroundGrayout) ? DefaultBackgroundColor : Color.clear;
            }
        }

        private void CreateBlur()
        {
            if (blur == null)
            {
                blur = new GameObject("Blur", typeof(RectTransform));
                blur.transform.SetParent(currentDialogParent, false);
                var comp = blur.AddComponent<FullScreenBlur>();
                comp.BlurMaterial = barrierMaterial;
                Blur();
            }
            else
            {
                // Blur() still returns early when this dialog itself has BackgroundBlur false.
                if (visibleDialogStack.Any(x => x.BackgroundBlur) || systemDialogStack.Any(x => x.BackgroundBlur))
                {
                    Blur();
                }
                else
                {
                    blur.GetComponent<FullScreenBlur>().EndBlur();
                }
            }
        }

        private void Blur()
        {
            if (this.BackgroundBlur == false)
            {
                return;
            }

            // Every camera except the two named ones is captured for blurring; the forefront
            // camera is passed separately.
            var captures = Camera.allCameras.Where(c => c.name != "ForefrontCamera" && c.name != "Live2DTransCamera").ToArray();
            var forefrontCamera = Camera.allCameras.Where(c => c.name == "ForefrontCamera").FirstOrDefault();
            var comp = blur.GetComponent<FullScreenBlur>();

            comp.StartBlur(captures, forefrontCamera);
        }

        private void ArrangeDepth()
        {
            for (int i = 0; i < systemDialogStack.Count; ++i)
            {
                // SetAsFirstSibling walks from top to bottom, so the last call puts the bottom
                // dialog first and the top dialog ends up drawn last, in front.
                systemDialogStack[i].transform.SetAsFirstSibling();
            }
            for (int i = 0; i < visibleDialogStack.Count; ++i)
            {
                // With no system dialog the top ordinary dialog sits above the barrier on the
                // forefront canvas; all others stay below it on the semifront canvas.
                if (systemDialogStack.Count == 0 && i == 0)
                {
                    // 最手前のダイアログはForefrontCanvasに入れる
                    visibleDialogStack[i].transform.SetParent(currentDialogParent, false);
                    visibleDialogStack[i].transform.SetAsFirstSibling();
                }
                else
                {
                    // それ以外はSemiForefrontに入れる
                    visibleDialogStack[i].transform.SetParent(stackableDialogParent, false);
                    visibleDialogStack[i].transform.SetAsFirstSibling();
                }
            }

            // The barrier goes behind every dialog in currentDialogParent, and the blur behind the
            // barrier.
            barrier.transform.SetAsFirstSibling();
            blur.transform.SetAsFirstSibling();
        }

        private IEnumerator<ICompleter> Prepare(Action callback)
        {
            this.state = AnimationState.Preparing;

            yield return LoadDM();

            // The dialog may have been closed while LoadDM ran; anything other than Preparing
            // drops the open.
            if (this.state == AnimationState.Preparing)
            {
                // The remaining phases run as a Unity coroutine on this object.
                StartCoroutine(WaitAsyncOperation(() => callback.NullSafeInvoke()));
            }
        }

        private IEnumerator WaitAsyncOperation(Action callback)
        {
            this.downloadAsyncOperation = DownloadAssets();
            if (this.downloadAsyncOperation != null)
            {
                var download = Download.Show(Download.Type.Tips);
                this.isDownloadOverlayShown = true;
                // Barrier and blur are hidden while the download overlay shows;
                // isDownloadOverlayShown lets OnCloseAnimationEnd restore them if the dialog
                // closes mid-download.
                barrier.SetActive(false);
                blur.SetActive(false);

                yield return StartCoroutine(WaitDownloadAsyncOperation(download));

                barrier.SetActive(true);
                blur.SetActive(true);

                Download.Hide();
                this.isDownloadOverlayShown = false;
            }

            yield return StartCoroutine(WaitLoadingAsyncOperation(callback));
        }

        private IEnumerator WaitDownloadAsyncOperation(Download download, Action callback = null)
        {
            if (this.downloadAsyncOperation != null)
            {
                // Progress is updated after each frame yield, and Finish plus one more frame lets
                // the overlay show completion before it is hidden.
                yield return null;

                var progressObject = new Download.ProgressObject();
                while (this.downloadAsyncOperation.IsDone == false)
                {
                    yield return null;
                    progressObject.Update(this.downloadAsyncOperation);
                    download.SetProgress(progressObject);
                }

                this.downloadAsyncOperation = null;

                progressObject.Finish();
                download.SetProgress(progressObject);

                yield return null;
            }

            callback.NullSafeInvoke();
        }

        private IEnumerator WaitLoadingAsyncOperation(Action callback = null)
        {
            var asyncOperation = LoadAssets();

            if (asyncOperation != null)
            {
                Loading.Show(Loading.LoadingType.GuardedText);
                // The loop also ends when the dialog is closed; the overlay is hidden in both
                // cases, but the callback runs only if still preparing.
                while (asyncOperation.IsDone == false && this.state == AnimationState.Preparing)
                {
                    yield return null;
                }

                Loading.Hide(Loading.LoadingType.GuardedText);
            }
            if (this.state == AnimationState.Preparing)
            {
                callback.NullSafeInvoke();
            }
        }

        private void OpenAnimationStart()
        {
            this.state = AnimationState.Showing;
            StartCoroutine(DelayedOpenAnimation());
        }

        private IEnumerator DelayedOpenAnimation()
        {
            if (this.dialogAnimator != null)
            {
                // 通信と同時にダイアログアニメーションを行うとかなり重く見えてしまうので、通信が終了して１フレームたってからアニメーションさせる
                yield return null;
                this.dialogAnimator.enabled = true;
                this.dialogAnimator.Play(OpenAnimationKey);
                // Speed is reset to 1 because the animator may have been stopped or slowed.
                this.dialogAnimator.speed = 1.0f;
            }
            else
            {
                // Without an animator the dialog jumps straight to full scale and Idle.
                OnOpenAnimationEnd();
            }
        }

        private void OnOpenAnimationEnd()
        {
            // Undoes the near-zero scale set in Setup.
            this.transform.localScale = Vector3.one;
            this.state = AnimationState.Idle;
        }

        private void CloseAnimationStart()
        {
            // Closing makes repeated Close calls return early while the animation plays.
            this.state = AnimationState.Closing;
            if (this.dialogAnimator != null)
            {
                this.dialogAnimator.Play(CloseAnimationKey);
                this.dialogAnimator.speed = 1.0f;
            }
            else
            {
                // Without an animator teardown happens at once.
                OnCloseAnimationEnd();
            }
        }

        private void OnCloseAnimationEnd()
        {
            // Undoes the download overlay state left by WaitAsyncOperation when the dialog closes
            // mid-download.
            if (this.isDownloadOverlayShown)
            {
                this.isDownloadOverlayShown = false;
                if (barrier != null)
                {
                    barrier.SetActive(true);
                }
                if (blur != null)
                {
                    blur.SetActive(true);
                }
                Download.Hide();
            }

            // Unity destroys the object at the end of the frame, so OnClose below still runs on a
            // live component.
            UnityEngine.Object.Destroy(this.gameObject);
            OnClose();

            // サスペンドダイアログがあるか
            if (suspendableQueue.Count > 0)
            {
                // 表示中のダイアログにサスペンド対応のものがあるかを判定
                if (!visibleDialogStack.Any(x => x.Request.Suspendable))
                {
                    // 最初に登録されたサスペンドダイアログを開く
                    Show(suspendableQueue.Dequeue());
                    return;
                }
            }

            // ダイアログが0かどうか
            if (systemDialogStack.Count == 0 && visibleDialogStack.Count == 0)
            {
                AllDialogClosed();
            }
            else
            {
                // Survivors are reordered so the new top ordinary dialog moves above the barrier;
                // it is then told it is active again.
                ArrangeDepth();
                if (visibleDialogStack.Count > 0)
                {
                    visibleDialogStack[0].OnReactive();
                }
            }
        }

        private void AllDialogClosed()
        {
            if (blur != null)
            {
                // The blur effect is ended before its object is destroyed; nulling both statics
                // makes the next Show build fresh ones using the next first dialog's settings.
                blur.GetComponent<FullScreenBlur>().EndBlur();

                UnityEngine.Object.Destroy(blur);
                blur = null;
            }

            if (barrier != null)
            {
                UnityEngine.Object.Destroy(barrier);
                barrier = null;
            }
        }
    }
}
