/*
 * Opens a pause dialog through the common dialog Base. The static Open overloads store the
 * callbacks, load and size the prefab, and pack content, message and buttons into a Memory passed
 * to Base.Open. When the dialog's OnOpen runs, it reads those parameters back through
 * Request.Parameters to build the buttons and content, then calls the stored open callback.
 * OnClose calls only the stored close callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using Jackpot;

using Penguin.Loader;
using Penguin.View.Common.Dialog;
using Penguin.View.Common;

namespace Penguin.View.LivePerformance
{
    /// <summary>
    /// ポーズダイアログ。
    /// </summary>
    public class PauseDialog : Base
    {
        private static readonly string Path = "Default/Prefabs/2DGUI/LivePerformance/PauseDialog";
        private static readonly string ButtonArrayKey = "ButtonArray";
        private static readonly string ContentKey = "Content";
        private static readonly string MessageKey = "Message";
        /// <summary>
        /// Written to the loaded prefab's RectTransform on every Open.
        /// </summary>
        private static readonly Vector2 Size = new Vector2(872f, 560f);

        /// <summary>
        /// Static so they last from the static Open call until the instance's OnOpen and OnClose
        /// run. Each Open replaces the pair set by any earlier call.
        /// </summary>
        private static Action onOpenCallback;
        private static Action onCloseCallback;

        [SerializeField]
        private Transform contentTransform = null;

        [SerializeField]
        private Text text = null;

        [SerializeField]
        private GameObject baseYesButton = null;

        [SerializeField]
        private GameObject baseNoButton = null;

        [SerializeField]
        private GameObject baseCancelButton = null;

        [SerializeField]
        private HorizontalLayoutGroup[] buttonGroups = null;

        /// <summary>
        /// ダイアログを開く。
        /// </summary>
        /// <param name="content">コンテント。</param>
        public static void Open(GameObject content)
        {
            PauseDialog.Open(content, null, null);
        }

        /// <summary>
        /// ダイアログを開く。
        /// </summary>
        /// <param name="content">コンテント。</param>
        /// <param name="onOpen">ダイアログを開く時のコールバック。</param>
        public static void Open(GameObject content, Action onOpen)
        {
            PauseDialog.Open(content, onOpen, null);
        }

        /// <summary>
        /// ダイアログを開く。
        /// </summary>
        /// <param name="content">コンテント。</param>
        /// <param name="onOpen">ダイアログを開く時のコールバック。</param>
        /// <param name="onClose">ダイアログを閉じる時のコールバック。</param>
        public static void Open(GameObject content, Action onOpen, Action onClose)
        {
            // Every public overload ends here with a null message and a single Yes button.
            PauseDialog.Open(content, null, new DialogButton[] { DialogButton.Yes }, onOpen, onClose);
        }

        /// <summary>
        /// ダイアログを開く。
        /// </summary>
        /// <param name="content">コンテント。</param>
        /// <param name="message">コンテントが null であった場合に生成するメッセージ。</param>
        /// <param name="buttonArray">ボタン配列。</param>
        /// <param name="onOpen">ダイアログを開く時のコールバック。</param>
        /// <param name="onClose">ダイアログを閉じる時のコールバック。</param>
        private static void Open(GameObject content, string message, DialogButton[] buttonArray, Action onOpen, Action onClose)
        {
            onOpenCallback = onOpen;
            onCloseCallback = onClose;

            // The size is written to the loaded prefab itself before Base.Open receives it.
            GameObject prefab = AssetLoader.Load<GameObject>(PauseDialog.Path);
            RectTransform rectTransform = prefab.GetComponent<RectTransform>();
            rectTransform.sizeDelta = Size;

            // These keys must match the ones CreateButton and CreateContent read back from
            // Request.Parameters.
            Memory memory = new Memory();
            memory.Set(ButtonArrayKey, buttonArray);
            memory.Set(ContentKey, content);
            memory.Set(MessageKey, message);

            Base.Open(prefab, memory);
        }

        protected override void OnOpen()
        {
            // Buttons and content are built before base.OnOpen and before the caller's callback,
            // so both see a filled dialog.
            CreateButton();
            CreateContent();

            base.OnOpen();
            onOpenCallback.NullSafeInvoke();
        }

        protected override void OnClose()
        {
            onCloseCallback.NullSafeInvoke();
        }

        /// <summary>
        /// ボタンを生成。
        /// </summary>
        private void CreateButton()
        {
            // 生成先の親となるHorizontalLayoutGroupを取得
            DialogButton[] buttonArray = Request.Parameters.Get<DialogButton[]>(PauseDialog.ButtonArrayKey);
            // The group index is the button count minus 2, clamped to 0..1. One or two buttons go
            // to group 0, and three or more go to group 1, so buttonGroups needs two entries once
            // three buttons are used.
            HorizontalLayoutGroup parentLayout = this.buttonGroups[Mathf.Clamp((buttonArray.Length - 2), 0, 1)]; // 0 か 1

            // ボタンの生成
            foreach (DialogButton dialogButton in buttonArray)
            {
                GameObject addedButton; // 生成するボタン

                // ボタンの種類によって生成元のプレファブを変更する
                switch (dialogButton.ButtonType)
                {
                    // Yes, and any type not listed here, fall through to the Yes template.
                    case DialogButton.Type.No:
                        addedButton = Instantiate(this.baseNoButton);
                        break;
                    case DialogButton.Type.Cancel:
                        addedButton = Instantiate(this.baseCancelButton);
                        break;
                    default:
                        addedButton = Instantiate(this.baseYesButton);
                        break;
                }

                // 生成したボタンの初期化
                addedButton.transform.SetParent(parentLayout.transform, false);
                // Forced to one so the template's own local scale does not carry over.
                addedButton.transform.localScale = Vector3.one;
                // Activated explicitly so that a clone of an inactive template still shows.
                addedButton.SetActive(true);

                // ボタンにテキストが設定されていれば、テキストを変更する
                if (null != dialogButton.Text)
                {
                    addedButton.GetComponent<Penguin.Extends.SimpleButton>().SetText(dialogButton.Text); // テキスト変更
                }

                // クリック時のイベントを登録
                addedButton.GetComponent<Penguin.Extends.SimpleButton>().AddEvent(Jigbox.Components.InputEventType.OnClick, () =>
                {
                    // Every button only closes the dialog, and which button was pressed is not
                    // passed on; callers hear of it only through the close callback.
                    this.Close();
                });
            }
        }

        /// <summary>
        /// コンテントを生成。
        /// </summary>
        private void CreateContent()
        {
            GameObject content = Request.Parameters.Get<GameObject>(PauseDialog.ContentKey);
            // Supplied content takes precedence; the message parameter is shown in the text field
            // only when content is null.
            if (content != null)
            {
                // SetParent with its default keeps world position, which is why local position and
                // scale are reset on the next two lines.
                content.transform.SetParent(this.contentTransform);
                content.transform.localPosition = Vector3.zero;
                content.transform.localScale = Vector3.one;
            }
            else
            {
                this.text.text = Request.Parameters.Get<string>(PauseDialog.MessageKey);
            }
        }
    }
}
