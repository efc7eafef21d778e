/*
 * Provides a reusable dialog shell. The static Open, SystemOpen and SuspendOrOpen overloads load
 * the shell prefab and pass it a Memory holding the content prefab path, the caller's parameter
 * and a button callback. OnCreate unpacks these values, instantiates the content under
 * itemContainer and lets its CommonDialogItemBase set itself up. BuildCommonParts then shows the
 * title, frame and buttons the item asks for. Lifecycle hooks, button clicks and the back key are
 * forwarded to the item, and each click or open and close step also plays the item's sound effect.
 * Each frame the shell resizes to the item's clamped height.
 */
using System;
using UnityEngine;

using Jackpot;
using Penguin;

using Jigbox.Components;
using Penguin.Extends;
using Penguin.Loader;
using Penguin.View.Common.Canvas;

namespace Penguin.View.Common.Dialog
{
    public class CommonDialog : Base
    {
        /// <summary>
        /// 退会SystemDialog用DialogAttribute
        /// </summary>
        public static readonly DialogAttribute YesNoCancelDialogAttribute = DialogAttribute.YesButton | DialogAttribute.NoButton;

        /// <summary>
        /// 年齢確認Dialog用DialogAttribute
        /// </summary>
        public static readonly DialogAttribute YesNoDialogAttribute = DialogAttribute.YesButton | DialogAttribute.NoButton;

        /// <summary>
        /// ダイアログのボタンの列挙型
        /// </summary>
        public enum ButtonType
        {
            /// <summary>
            /// None is the first member, so a default ButtonType is None.
            /// </summary>
            None,
            Yes,
            No,
            Custom,
            WhiteCustom,
            Close,
        }

        /// <summary>
        /// ダイアログの属性の列挙型
        /// </summary>
        [Flags]
        public enum DialogAttribute
        {
            /// <summary>
            /// Each member is its own bit, so values combine with | and are tested with HasFlag, as
            /// OnBackKey does; None is a bit of its own, not zero.
            /// </summary>
            None = 1 << 0,
            YesButton = 1 << 1,
            NoButton = 1 << 2,
            CustomButton = 1 << 3,
            CloseButton = 1 << 4,
            YellowFrame = 1 << 5,
            WhiteFrame = 1 << 6,
            ButtonRenderingBeforeItem = 1 << 7,
            HorizonMedium = 1 << 8,
            HorizonLarge = 1 << 9,
            HorizonExLarge = 1 << 10,
            WhiteCustomButton = 1 << 11,
        }

        /// <summary>
        /// ボタンを押したときのコールバックイベント
        /// </summary>
        public Action<ButtonType, IMemory> Callback { get; private set; }

        /// <summary>
        /// ダイアログを開く(Pは引数)
        /// </summary>
        /// <param name="dialogItemPath">ダイアログコンテンツのパス</param>
        public static Base Open(string dialogItemPath)
        {
            // These overloads fill in an empty Memory and a null callback. All four Open variants
            // end in the protected Open, with AssetPath.CommonDialogPath as the shell prefab.
            return Open(dialogItemPath, new Memory(), null);
        }

        /// <summary>
        /// ダイアログを開く
        /// </summary>
        /// <param name="dialogItemPath">ダイアログコンテンツのパス</param>
        /// <param name="parameter">ダイアログに渡すパラメーター</param>
        public static Base Open(string dialogItemPath, IMemory parameter)
        {
            return Open(dialogItemPath, parameter, null);
        }

        /// <summary>
        /// ダイアログを開く
        /// </summary>
        /// <param name="dialogItemPath">ダイアログコンテンツのパス</param>
        /// <param name="callback">ボタンを押したときのコールバック</param>
        public static Base Open(string dialogItemPath, Action<ButtonType, IMemory> callback)
        {
            return Open(dialogItemPath, new Memory(), callback);
        }

        /// <summary>
        /// ダイアログを開く
        /// </summary>
        /// <param name="dialogItemPath">ダイアログコンテンツのパス</param>
        /// <param name="parameter">ダイアログに渡すパラメーター</param>
        /// <param name="callback">ボタンを押したときのコールバック</param>
        public static Base Open(string dialogItemPath, IMemory parameter, Action<ButtonType, IMemory> callback)
        {
            return Open(AssetPath.CommonDialogPath, dialogItemPath, parameter, callback);
        }

        /// <summary>
        /// システムレイヤーも含めて描画される方のダイアログを開く
        /// </summary>
        /// <param name="dialogItemPath">ダイアログコンテンツのパス</param>
        public static Base SystemOpen(string dialogItemPath)
        {
            // These use the same defaulting as Open but end in the protected SystemOpen, which
            // enables the front canvas cameras first.
            return SystemOpen(dialogItemPath, new Memory(), null);
        }

        /// <summary>
        /// システムレイヤーも含めて描画される方のダイアログを開く
        /// </summary>
        /// <param name="dialogItemPath">ダイアログコンテンツのパス</param>
        /// <param name="parameter">ダイアログに渡すパラメーター</param>
        public static Base SystemOpen(string dialogItemPath, IMemory parameter)
        {
            return SystemOpen(dialogItemPath, parameter, null);
        }

        /// <summary>
        /// システムレイヤーも含めて描画される方のダイアログを開く
        /// </summary>
        /// <param name="dialogItemPath">ダイアログコンテンツのパス</param>
        /// <param name="callback">ボタンを押したときのコールバック</param>
        public static Base SystemOpen(string dialogItemPath, Action<ButtonType, IMemory> callback)
        {
            return SystemOpen(dialogItemPath, new Memory(), callback);
        }

        /// <summary>
        /// システムレイヤーも含めて描画される方のダイアログを開く
        /// </summary>
        /// <param name="dialogItemPath">ダイアログコンテンツのパス</param>
        /// <param name="parameter">ダイアログに渡すパラメーター</param>
        /// <param name="callback">ボタンを押したときのコールバック</param>
        public static Base SystemOpen(string dialogItemPath, IMemory parameter, Action<ButtonType, IMemory> callback)
        {
            return SystemOpen(AssetPath.CommonDialogPath, dialogItemPath, parameter, callback);
        }

        /// <summary>
        /// ダイアログを開く(同種類が複数回開けられた瞬間、直近の1回だけが残る状態で起動する)
        /// </summary>
        /// <param name="dialogItemPath">ダイアログコンテンツのパス</param>
        public static void SuspendOrOpen(string dialogItemPath)
        {
            // These use the same defaulting, but Base.SuspendOrOpen returns nothing to the caller,
            // so these overloads give no handle to the dialog.
            SuspendOrOpen(dialogItemPath, new Memory(), null);
        }

        /// <summary>
        /// ダイアログを開く(同種類が複数回開けられた瞬間、直近の1回だけが残る状態で起動する)
        /// </summary>
        /// <param name="dialogItemPath">ダイアログコンテンツのパス</param>
        /// <param name="parameter">ダイアログに渡すパラメーター</param>
        public static void SuspendOrOpen(string dialogItemPath, IMemory parameter)
        {
            SuspendOrOpen(dialogItemPath, parameter, null);
        }

        /// <summary>
        /// ダイアログを開く(同種類が複数回開けられた瞬間、直近の1回だけが残る状態で起動する)
        /// </summary>
        /// <param name="dialogItemPath">ダイアログコンテンツのパス</param>
        /// <param name="callback">ボタンを押したときのコールバック</param>
        public static void SuspendOrOpen(string dialogItemPath, Action<ButtonType, IMemory> callback)
        {
            SuspendOrOpen(dialogItemPath, new Memory(), callback);
        }

        /// <summary>
        /// ダイアログを開く(同種類が複数回開けられた瞬間、直近の1回だけが残る状態で起動する)
        /// </summary>
        /// <param name="dialogItemPath">ダイアログコンテンツのパス</param>
        /// <param name="parameter">ダイアログに渡すパラメーター</param>
        /// <param name="callback">ボタンを押したときのコールバック</param>
        public static void SuspendOrOpen(string dialogItemPath, IMemory parameter, Action<ButtonType, IMemory> callback)
        {
            SuspendOrOpen(AssetPath.CommonDialogPath, dialogItemPath, parameter, callback);
        }

        protected static Base Open(string dialogPath, string dialogItemPath, IMemory dialogParameter, Action<ButtonType, IMemory> callback)
        {
            // Only the shell prefab is loaded here; the content prefab at dialogItemPath is loaded
            // later, in OnCreate.
            GameObject prefab = AssetLoader.Load<GameObject>(dialogPath);
            IMemory param = new Memory();
            // OnCreate reads back these same three keys, so the names must stay in step; a null
            // callback is stored as given.
            param.Set(DialogItemKey, dialogItemPath);
            param.Set(DialogParameterKey, dialogParameter);
            param.Set(DialogCallbackKey, callback);
            return Base.Open(prefab, param);
        }

        protected static Base SystemOpen(string dialogPath, string dialogItemPath, IMemory dialogParameter, Action<ButtonType, IMemory> callback)
        {
            // FindObjectOfType returns an active ForefrontCanvas or SemifrontCanvas. Passing true
            // to GetComponentInChildren also finds cameras on inactive children.
            Camera forefrontCanvasCamera = UnityEngine.Object.FindObjectOfType<ForefrontCanvas>().gameObject.GetComponentInChildren<Camera>(true);
            Camera semifrontCanvasCamera = UnityEngine.Object.FindObjectOfType<SemifrontCanvas>().gameObject.GetComponentInChildren<Camera>(true);

            // Each camera that was found is enabled before the shell opens; a canvas without a
            // camera is skipped.
            if (forefrontCanvasCamera != null)
            {
                forefrontCanvasCamera.enabled = true;
            }
            
            if (semifrontCanvasCamera != null)
            {
                semifrontCanvasCamera.enabled = true;
            }

            GameObject prefab = AssetLoader.Load<GameObject>(dialogPath);
            IMemory param = new Memory();
            param.Set(DialogItemKey, dialogItemPath);
            param.Set(DialogParameterKey, dialogParameter);
            param.Set(DialogCallbackKey, callback);
            return Base.SystemOpen(prefab, param);
        }

        protected static void SuspendOrOpen(string dialogPath, string dialogItemPath, IMemory dialogParameter, Action<ButtonType, IMemory> callback)
        {
            GameObject prefab = AssetLoader.Load<GameObject>(dialogPath);
            IMemory param = new Memory();
            param.Set(DialogItemKey, dialogItemPath);
            param.Set(DialogParameterKey, dialogParameter);
            param.Set(DialogCallbackKey, callback);
            Base.SuspendOrOpen(prefab, param);
        }

        #region Key
        /// <summary>
        /// バンドルパス
        /// </summary>
        private static readonly string DialogItemKey = "DialogItem";

        /// <summary>
        /// パラメーター
        /// </summary>
        private static readonly string DialogParameterKey = "DialogParameter";

        /// <summary>
        /// コールバック
        /// </summary>
        private static readonly string DialogCallbackKey = "Callback";
        #endregion

        #region 変数
        /// <summary>
        /// コンテンツクラス
        /// </summary>
        protected CommonDialogItemBase itemBase;

        /// <summary>
        /// コンテンツの高さ（レイアウト側から取ってくる）
        /// </summary>
        protected float contentHeight;

        /// <summary>
        /// RectTransform
        /// </summary>
        protected RectTransform rectTransform;

        /// <summary>
        /// ItemのRectTransform
        /// </summary>
        protected RectTransform itemBaseRectTransform;

        /// <summary>
        /// ダイアログタイトル
        /// </summary>
        [SerializeField]
        private TextView[] titleTextList = null;

        /// <summary>
        /// ダイアログスタイル(全てはフレーム)
        /// </summary>
        [SerializeField]
        private GameObject[] styleList = null;

        /// <summary>
        /// アイテム親
        /// </summary>
        [SerializeField]
        private Transform itemContainer = null;

        /// <summary>
        /// ボタンタイル
        /// </summary>
        [SerializeField]
        private GameObject buttons = null;

        /// <summary>
        /// YES通常ボタン
        /// </summary>
        [SerializeField]
        private SimpleButton yesButton = null;

        /// <summary>
        /// NO通常ボタン
        /// </summary>
        [SerializeField]
        private SimpleButton noButton = null;

        /// <summary>
        /// カスタム通常ボタン
        /// </summary>
        [SerializeField]
        private SimpleButton customButton = null;

        /// <summary>
        /// 白色カスタムボタン
        /// </summary>
        [SerializeField]
        private SimpleButton whiteCustomButton = null;

        /// <summary>
        /// YESボタンテキスト
        /// </summary>
        [SerializeField]
        private TextView yesButtonText = null;

        /// <summary>
        /// NOボタンテキスト
        /// </summary>
        [SerializeField]
        private TextView noButtonText = null;

        /// <summary>
        /// カスタムボタンテキスト
        /// </summary>
        [SerializeField]
        private TextView customButtonText = null;

        /// <summary>
        /// 白色カスタムボタンテキスト
        /// </summary>
        [SerializeField]
        private TextView whiteCustomButtonText = null;

        /// <summary>
        /// 右上の×ボタン
        /// </summary>
        [SerializeField]
        private SimpleButton closeButton = null;

        /// <summary>
        /// ダイアログの横幅(特大)
        /// </summary>
        public static readonly float ExLargeWidth = 960f;

        /// <summary>
        /// ダイアログの横幅(最大)
        /// </summary>
        public static readonly float LargeWidth = 872f;

        /// <summary>
        /// ダイアログの横幅(中)
        /// </summary>
        public static readonly float MediumWidth = 742f;

        /// <summary>
        /// ダイアログの横幅(標準)
        /// </summary>
        public static readonly float SmallWidth = 590f;

        /// <summary>
        /// ダイアログの最大の高さ
        /// </summary>
        public static readonly float MaxHeight = 616f;

        /// <summary>
        /// ダイアログの最小の高さ
        /// </summary>
        public static readonly float MinHeight = 290f;
        #endregion

        #region メソッド
        /// <summary>
        /// ダイアログの属性を元に、タイトルやスタイルなどを設定する
        /// </summary>
        public void BuildCommonParts()
        {
            // Yellow is tested before white, so an item reporting both gets the yellow title and
            // frame. A white frame gets no title, which leaves titleView null, and the block below
            // is then skipped.
            TextView titleView = itemBase.IsYellowFrame ? titleTextList[1] : itemBase.IsWhiteFrame ? null : titleTextList[0];
            if (itemBase.IsWhiteFrame == false)
            {
                titleView.gameObject.SetActive(true);
                titleView.Text = itemBase.Title;
            }

            // styleList is indexed 0 for the default frame, 1 for yellow and 2 for white, so it
            // needs three entries; titleTextList needs two.
            GameObject styleView = itemBase.IsYellowFrame ? styleList[1] : itemBase.IsWhiteFrame ? styleList[2] : styleList[0];
            styleView.SetActive(true);
            
            bool hasYes = itemBase.HasYesButton;
            bool hasNo = itemBase.HasNoButton;
            bool hasCustom = itemBase.HasCustomButton;
            bool hasWhiteCustom = itemBase.HasWhiteCustomButton;
            bool hasClose = itemBase.HasCloseButton;
            
            // The row is shown if any one button is wanted. Otherwise the whole row is hidden and
            // the single buttons and texts are left as they were.
            if (hasYes || hasNo || hasCustom || hasClose || hasWhiteCustom)
            {
                if (itemBase.IsButtonRenderingBeforeItem == false)
                {
                    // Moving the row to the end of its parent's children places it after the item.
                    // With ButtonRenderingBeforeItem set, the row keeps its prefab position.
                    buttons.transform.SetAsLastSibling();
                }
                buttons.SetActive(true);

                yesButton.gameObject.SetActive(hasYes);
                // Each label is assigned even when its button is hidden.
                yesButtonText.Text = itemBase.YesButtonText;

                noButton.gameObject.SetActive(hasNo);
                noButtonText.Text = itemBase.NoButtonText;

                customButton.gameObject.SetActive(hasCustom);
                customButtonText.Text = itemBase.CustomButtonText;

                whiteCustomButton.gameObject.SetActive(hasWhiteCustom);
                whiteCustomButtonText.Text = itemBase.WhiteCustomButtonText;
                
                closeButton.gameObject.SetActive(hasClose);
            }
            else
            {
                buttons.SetActive(false);
            }
        }

        /// <summary>
        /// 初期生成
        /// </summary>
        protected override void OnCreate()
        {
            // 渡ってきたパラメーターからダイアログ本体を渡して、作成を行う
            string path = Request.Parameters.Get<string>(DialogItemKey);
            // path names the content prefab, and parameter is what the item's Setup receives.
            IMemory parameter = Request.Parameters.Get<IMemory>(DialogParameterKey);
            Callback = Request.Parameters.Get<Action<ButtonType, IMemory>>(DialogCallbackKey);
            GameObject prefab = AssetLoader.Load<GameObject>(path);
            // Passing false to SetParent lets the item take the container's local placement
            // instead of keeping its world position.
            GameObject item = Instantiate(prefab);
            item.transform.SetParent(itemContainer, false);
            // The content prefab must carry a CommonDialogItemBase at its root. itemBase and
            // itemBaseRectTransform are used by every later hook, including OnUpdate.
            itemBase = item.GetComponent<CommonDialogItemBase>();
            itemBaseRectTransform = item.transform as RectTransform;
            // SetDialog runs before Setup. BuildCommonParts runs after both because it reads the
            // item's flags and texts.
            itemBase.SetDialog(this);
            itemBase.Setup(parameter);

            // 共通パーツを追加・設定
            BuildCommonParts();
        }

        protected sealed override AsyncRunner.ICompleter LoadDM()
        {
            // Data loading, asset loading and re-display are handed straight to the item. Because
            // these overrides are sealed, subclasses cannot replace that forwarding.
            return this.itemBase.LoadDM();
        }

        /// <summary>
        /// ロードが必要なAssetを読みこむ
        /// </summary>
        protected sealed override IAsyncOperation LoadAssets()
        {
            return this.itemBase.LoadAssets();
        }

        /// <summary>
        /// 再表示処理
        /// </summary>
        protected sealed override void OnReactive()
        {
           this.itemBase.OnReactive();
        }

        /// <summary>
        /// オープン処理
        /// </summary>
        protected sealed override void OnOpen()
        {
            itemBase.OnOpen();
            // The open sound is deferred through Scheduler.DelayFrame rather than played together
            // with itemBase.OnOpen.
            Scheduler.DelayFrame(() =>
            {
                Sound.Instance.Play(this.itemBase.OnOpenSE);
            });
        }

        /// <summary>
        /// クローズ処理
        /// </summary>
        protected sealed override void OnClose()
        {
            // The close sound plays before the item's OnClose runs.
            Sound.Instance.Play(itemBase.OnCloseSE);
            itemBase.OnClose();
        }

        /// <summary>
        /// Yesボタンのコールバック
        /// </summary>
        protected void OnYes()
        {
            // Each button handler plays the item's sound for that button and then lets the item
            // act. The shell itself neither closes nor calls Callback here.
            Sound.Instance.Play(itemBase.YesButtonSE);
            itemBase.OnYes();
        }

        /// <summary>
        /// Noボタンのコールバック
        /// </summary>
        protected void OnNo()
        {
            Sound.Instance.Play(itemBase.NoButtonSE);
            itemBase.OnNo();
        }

        /// <summary>
        /// カスタムボタンのコールバック
        /// </summary>
        protected void OnCustom()
        {
            Sound.Instance.Play(itemBase.CustomButtonSE);
            itemBase.OnCustom();
        }

        /// <summary>
        /// 白色カスタムボタンのコールバック
        /// </summary>
        protected void OnWhiteCustom()
        {
            Sound.Instance.Play(itemBase.CustomButtonSE);
            itemBase.OnWhiteCustom();
        }

        /// <summary>
        /// ×ボタンのコールバック
        /// </summary>
        protected void OnCloseButton()
        {
            Sound.Instance.Play(itemBase.CloseButtonSE);
            itemBase.OnCloseButton();
        }

        /// <summary>
        /// バックキー時のコールバック処理（継承先で自由に機能を書ける）
        /// </summary>
        protected override void OnBackKey()
        {
            // ダイアログアニメーションが終了していないとスキップ
            if (!IsDialogAnimationEnd()) { return; }

            // 優先度の高い処理があったらそれを処理して終了
            if (itemBase.PriorityBackKeyCallback != null)
            {
                // When the item sets a PriorityBackKeyCallback, it replaces all of the flag checks
                // below.
                itemBase.PriorityBackKeyCallback();
                return;
            }

            // アウトゲーム上では×ボタンの処理は必ず必要としているので、ＸボタンがあったらＸボタンの処理
            if (itemBase.Attribute.HasFlag(DialogAttribute.CloseButton))
            {
                // The order is Close, then No, then Yes. For example, an item with YesButton |
                // NoButton treats the back key as No, and one with none of the three just closes.
                OnCloseButton();
            }
            else if (itemBase.Attribute.HasFlag(DialogAttribute.NoButton))
            {
                OnNo();
            }
            else if (itemBase.Attribute.HasFlag(DialogAttribute.YesButton))
            {
                OnYes();
            }
            else
            {
                Close();
            }
        }

        /// <summary>
        /// 起動時処理
        /// </summary>
        protected override void OnAwake()
        {
            // 各種イベント登録
            yesButton.AddEvent(InputEventType.OnClick, OnYes);
            // All five buttons get handlers, whether or not BuildCommonParts later shows them; a
            // handler reads itemBase only when its button is clicked.
            noButton.AddEvent(InputEventType.OnClick, OnNo);
            customButton.AddEvent(InputEventType.OnClick, OnCustom);
            whiteCustomButton.AddEvent(InputEventType.OnClick, OnWhiteCustom);
            closeButton.AddEvent(InputEventType.OnClick, OnCloseButton);
            // rectTransform is the shell's own rect, which OnUpdate resizes.
            rectTransform = transform as RectTransform;
        }

        /// <summary>
        /// 毎フレーム処理
        /// </summary>
        protected override void OnUpdate()
        {
            // Resizing runs only when the item's height changes. contentHeight starts at 0, so an
            // item whose height stays 0 never triggers it.
            if (contentHeight != itemBaseRectTransform.sizeDelta.y)
            {
                contentHeight = itemBaseRectTransform.sizeDelta.y;

                // For example, an item height of 700 gives 616 and a height of 200 gives 290. Only
                // the shell is resized; the item keeps its own height.
                float h = Mathf.Clamp(contentHeight, MinHeight, MaxHeight);
                // IsHorizonLarge is tested before IsHorizonExLarge and IsHorizonMedium, so if
                // several are true the 872 width wins; if none is true the width is 590.
                if (itemBase.IsHorizonLarge)
                {
                    // 横幅大型判定
                    rectTransform.sizeDelta = new Vector2(LargeWidth, h);
                }
                else if (itemBase.IsHorizonExLarge)
                {
                    // 横幅特大型判定
                    rectTransform.sizeDelta = new Vector2(ExLargeWidth, h);
                }
                else if (itemBase.IsHorizonMedium)
                {
                    // 横幅中型判定
                    rectTransform.sizeDelta = new Vector2(MediumWidth, h);
                }
                else
                {
                    // 通常
                    rectTransform.sizeDelta = new Vector2(SmallWidth, h);
                }
                // The item is told only after the shell's new size has been applied.
                itemBase.OnUpdateParentSize();
            }
        }
        #endregion
    }
}
