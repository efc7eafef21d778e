/*
 * Dialog item for entering an activation code. Setup wires the confirm button and reads an
 * optional "OnComplete" action from the dialog parameters. Pressing confirm with an empty field
 * shows a tip over this panel and sends nothing. Otherwise the code goes to
 * KcAccountDM.ActiveGame. On success the dialog is closed and OnComplete runs; on failure the
 * returned message is shown in a message dialog.
 */
namespace Penguin.View.Title.Login
{
    using System;
    using Jackpot;
    using Jigbox.Components;
    using Penguin.DM;
    using Penguin.Extends;
    using Penguin.View.Title.Utils;
    using UnityEngine;
    using UnityEngine.UI;

    using Penguin.View.Common.Dialog;

    /// <summary>
    /// アクティベーションコード 入力パネル
    /// </summary>
    public class ActivePanel : CommonDialogItemBase
    {
        [SerializeField]
        private InputField ActiveInputField;

        [SerializeField]
        private SimpleButton SureBtn;

        private Action CompleteAct;

        /// <summary>
        /// 初期化　※上層用通貨アイテムで初期化時に呼ばれる。prefab生成直後に実行される。
        /// </summary>
        public override void Setup(IMemory parameter)
        {
            this.SureBtn.AddEvent(InputEventType.OnClick, this.OnClickSure);
            // May be null; every place that invokes it checks first.
            this.CompleteAct = parameter.Get<Action>("OnComplete");
        }

        /// <summary>
        /// 通貨アイテムで終了時に呼ばれる。DialogBase.Close()が実行された直後に実行される
        /// </summary>
        public override void OnClose()
        {
        }

        /// <summary>
        /// 通貨アイテムで開かれた時に呼ばれる
        /// </summary>
        public override void OnOpen()
        {
            base.OnOpen();
        }

        private void OnClickSure()
        {
            // Only a zero-length entry is rejected here; text made of spaces is sent as typed.
            if (this.ActiveInputField.text.Length <= 0)
            {
                CommonTips.Show(LocaleDM.GetText(LoginUtils.LT_TAG, "ErrorActiveCodeEmpty"), this.transform);
                return;
            }

            KcAccountDM.ActiveGame(
                    this.ActiveInputField.text,
                    () =>
                        {
                            // The dialog close is requested before OnComplete runs.
                            DialogBase.Close();
                            if (this.CompleteAct != null)
                            {
                                this.CompleteAct();
                            }
                        },
                    (string s) =>
                    {
                        // The field is not cleared on failure, so the entered code remains for
                        // another attempt.
                        MessageDialog.Open(s);
                    });
        }

        private void OnClickCancel()
        {
            Base.CloseAll();
            if (this.CompleteAct != null)
            {
                this.CompleteAct();
            }
        }
    }
}
