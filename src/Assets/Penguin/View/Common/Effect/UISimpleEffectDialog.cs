/*
 * Hosts a full-screen effect dialog whose behaviour comes from a UISimpleEffectBase subclass
 * chosen by the caller. SuspendOrOpen<T> packs the subclass type, its parameter and a close
 * callback into a Memory under three keys. OnCreate reads them back, adds T as a component,
 * stretches the dialog over its parent and passes the parameter to the item's Setup. OnAwake
 * prepares the tap-to-close button and two effect roots under the ForefrontCanvas. OnOpen fades a
 * black background up to 0.6 alpha before telling the item the fade is done. OnClose stops any
 * running fade and notifies the item and then the caller, and OnFinish destroys the two roots.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Penguin.Extends;
using Penguin.Loader;
using Penguin.View.Common.Canvas;
using Jigbox.Components;
using Jigbox.Delegatable;
using Jigbox.Tween;

namespace Penguin.View.Common.Effect
{
    public class UISimpleEffectDialog : Dialog.Base
    {
        [SerializeField]
        UnityEngine.Canvas uiEffectCanvas;
        [SerializeField]
        SimpleButton tapButton;
        [SerializeField]
        Transform uiEffectRoot;
        [SerializeField]
        Image background;

        protected UISimpleEffectBase itemBase;
        Transform frontEffectRoot;
        Transform backEffectRoot;

        /// <summary>
        /// These keys link SuspendOrOpen to OnCreate. Renaming one side without the other makes
        /// OnCreate look up an entry that was never set.
        /// </summary>
        private static readonly string DialogItemTypeKey = "DialogItemType";
        private static readonly string DialogParameterKey = "DialogParameter";
        private static readonly string CloseCallbackKey = "CloseCallback";

        /// <summary>
        /// ダイアログクローズのコールバック
        /// </summary>
        public Action CloseCallback { get; private set; }

        public Transform UIRoot { get { return uiEffectRoot; } }
        public Transform FrontEffectRoot { get { return frontEffectRoot; } }
        public Transform BackEffectRoot { get { return backEffectRoot; } }
        public int UIEffectSortingOrder { get { return uiEffectCanvas.sortingOrder; } }

        // フェードアウトさせずに背景はぼかすだけにする場合はtrueを返す
        protected sealed override bool BackgroundBlur { get { return itemBase.BackgroundBlur; } }
        /// <summary>
        /// Gray-out is never used, because the dialog draws its own darkened background in OnOpen.
        /// </summary>
        protected sealed override bool BackgroundGrayout { get { return false; } }

        TweenSingle tween;

        /// <summary>
        /// 呼び出し元のsceneを破棄しないままダイアログを止めて開く。
        /// </summary>
        /// <param name="dialogParameter">ダイアログ生成時に渡すパラメータ</param>
        /// <param name="onClose">ダイアログが閉じ終わったときのコールバック</param>
        public static void SuspendOrOpen<T>(Jackpot.IMemory dialogParameter, Action onClose) where T : UISimpleEffectBase
        {
            // The same host prefab is loaded for every T. Only the component that OnCreate adds
            // differs between effects.
            var uiSimpleEffectPrefab = AssetLoader.Load<GameObject>(AssetPath.UISimpleEffectPath);

            var param = new Jackpot.Memory();
            param.Set(DialogItemTypeKey, typeof(T));
            param.Set(DialogParameterKey, dialogParameter);
            param.Set(CloseCallbackKey, onClose);

            Dialog.Base.SuspendOrOpen(uiSimpleEffectPrefab, param);
        }

        public void SetTapScreenEnabled(bool enabled)
        {
            tapButton.Clickable = enabled;
        }

        #region Lifecycle

        protected sealed override void OnCreate()
        {
            var dialogItemType = Request.Parameters.Get<Type>(DialogItemTypeKey);
            // T is added at runtime, so GetComponent<UISimpleEffectBase> below can find it as the
            // item.
            gameObject.AddComponent(dialogItemType);

            var dialogParameter = Request.Parameters.Get<Jackpot.IMemory>(DialogParameterKey);
            CloseCallback = Request.Parameters.Get<Action>(CloseCallbackKey);

            // Anchors spanning 0 to 1 with a zero sizeDelta make the rect exactly match its
            // parent, centred by the 0.5 pivot.
            var rectTrans = GetComponent<RectTransform>();
            rectTrans.anchorMin = Vector2.zero;
            rectTrans.anchorMax = Vector2.one;
            rectTrans.pivot = Vector2.one * 0.5f;
            rectTrans.sizeDelta = Vector2.zero;

            itemBase = GetComponent<UISimpleEffectBase>();
            // The item receives its host reference before Setup runs, so Setup can already use
            // UIRoot, the effect roots or SetTapScreenEnabled.
            itemBase.SetDialogBase(this);
            itemBase.Setup(dialogParameter);
        }

        protected sealed override IAsyncOperation LoadAssets()
        {
            return itemBase.LoadAssets();
        }

        protected sealed override void OnOpen()
        {
            var duration = itemBase.BackgroundFadeOutDuration;
            // With a duration of 0 or less, no tween is created and the fade is reported finished
            // at once. The background then keeps the clear colour that OnAwake set.
            if (duration > 0f)
            {
                tween = new TweenSingle();
                tween.Begin = 0f;
                tween.Final = 0.6f;
                tween.Duration = duration;

                // Clamp01 keeps the alpha inside 0 to 1 for every value the tween reports between
                // its 0 and 0.6 bounds.
                tween.OnUpdate(c => background.color = new Color(0, 0, 0, Mathf.Clamp01(c.Value)));
                tween.OnComplete(c =>
                {
                    tween = null;
                    // On completion the alpha is set to exactly 0.6 rather than relying on the
                    // last update value.
                    background.color = new Color(0, 0, 0, 0.6f);
                    itemBase.BackgroundFadeComplete();
                });

                tween.Start();
            }
            else
            {
                itemBase.BackgroundFadeComplete();
            }
        }

        protected sealed override void OnClose()
        {
            // A fade still in progress at close is stopped and its reference cleared before the
            // item hears about the close.
            if (tween != null)
            {
                tween.Kill();
                tween = null;
            }

            itemBase.OnClose();
            // The caller's callback runs last, after the item's own close handling.
            CloseCallback.NullSafeInvoke();
        }

        protected sealed override void OnBackKey()
        {
            // The back key reaches the base handling only while tapping is enabled.
            // SetTapScreenEnabled(false) therefore blocks both the tap and the back key.
            if (tapButton.Clickable)
            {
                base.OnBackKey();
            }
        }

        #endregion

        #region Initialize

        protected sealed override void OnAwake()
        {
            // UIEffectSortingOrder reads this value back for items that need to layer their
            // effects against the dialog.
            uiEffectCanvas.sortingOrder = 3;
            tapButton.AddEvent(InputEventType.OnClick, CloseImmediately);
            // A transparent disable colour keeps the tap button invisible while taps are turned
            // off.
            tapButton.DisableColor = new Color(1, 1, 1, 0);
            background.color = Color.clear;

            backEffectRoot = new GameObject("BackEffectRoot").transform;
            // The effect roots are parented to the ForefrontCanvas, outside this dialog's
            // hierarchy, and placed at the canvas's local position. This is why OnFinish has to
            // destroy them explicitly.
            backEffectRoot.SetParent(SingletonMonoBehaviour<ForefrontCanvas>.Instance.transform, false);
            backEffectRoot.localPosition = SingletonMonoBehaviour<ForefrontCanvas>.Instance.Canvas.transform.localPosition;

            frontEffectRoot = new GameObject("FrontEffectRoot").transform;
            frontEffectRoot.SetParent(SingletonMonoBehaviour<ForefrontCanvas>.Instance.transform, false);
            frontEffectRoot.localPosition = SingletonMonoBehaviour<ForefrontCanvas>.Instance.Canvas.transform.localPosition;

            ViewUtility.SetLayerRecursively(gameObject, LayerMask.NameToLayer("UI"));
        }

        #endregion

        #region Finalize

        protected override void OnFinish()
        {
            Destroy(backEffectRoot.gameObject);
            Destroy(frontEffectRoot.gameObject);
        }

        #endregion
    }
}
