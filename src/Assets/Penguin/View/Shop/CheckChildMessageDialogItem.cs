/*
 * Shows a purchase confirmation for a restricted buyer: the purchase limit, the amount bought this
 * month and one or two messages taken from a ShopDM.CheckChildMessage. Open packs that message and
 * an optional callback into a Memory under two fixed keys and opens the dialog. Setup reads the
 * message back and fills the labels. Attribute picks a Yes/No or Yes-only layout from the stored
 * parameter. Yes closes the dialog and runs the callback, and No closes it and shows a guidance
 * message instead.
 */
using Jigbox.Components;
using Penguin.DM;
using Penguin.Extends;
using Penguin.View.Common;
using Penguin.View.Common.Dialog;
using Jackpot;
using UnityEngine;
using System;

namespace Penguin.View.Shop
{
    /// <summary>
    /// 未成年購入確認ダイアログ
    /// </summary>
    public class CheckChildMessageDialogItem : CommonDialogItemBase
    {
        /// <summary>
        /// 制限金額などのメッセージ
        /// </summary>
        [SerializeField]
        private LocalizedText limitText;

        /// <summary>
        /// 現在課金額
        /// </summary>
        [SerializeField]
        private LocalizedText currentText;

        /// <summary>
        /// 残り金額
        /// </summary>
        [SerializeField]
        private LocalizedText upperText;

        /// <summary>
        /// 補足説明
        /// </summary>
        [SerializeField]
        private LocalizedText lowerText;
        private static readonly string CheckChildMessageKey = "CheckChildMessageKey";
        private static readonly string OnYesKey = "OnYesKey";
        
        /// <inherit-doc/>
        public override CommonDialog.DialogAttribute Attribute
        {
            get
            {
                // はい いいえボタン
                if (Parameter.Contains(OnYesKey))
                {
                    return CommonDialog.DialogAttribute.YesButton | CommonDialog.DialogAttribute.NoButton;
                }

                // はいボタン
                return CommonDialog.DialogAttribute.YesButton;
            }
        }

        /// <inherit-doc/>
        public override string Title
        {
            get
            {
                return LocaleDM.GetText("shop", "ui_View_Shop_CheckChildMessageDialogItem_1");
            }
        }

        /// <inherit-doc/>
        public override string YesButtonText
        {
            get
            {
                return LocaleDM.GetText("shop", "ui_View_Shop_CheckChildMessageDialogItem_4");
            }
        }

        /// <inherit-doc/>
        public override string NoButtonText
        {
            get
            {
                return  LocaleDM.GetText("shop", "ui_View_Shop_CheckChildMessageDialogItem_5");
            }
        }

        /// <summary>
        /// ダイアログを開く
        /// </summary>
        /// <param name="checkChildMessage">確認メッセージ</param>
        /// <param name="onYes">はい押下時のコールバック</param>
        public static void Open(Penguin.DM.ShopDM.CheckChildMessage checkChildMessage, Action onYes = null)
        {
            var parameter = new Memory();
            parameter.Set(CheckChildMessageKey, checkChildMessage);
            parameter.Set(OnYesKey, onYes);
            // Both keys are written into the same Memory that Setup later reads through Parameter.
            CommonDialog.Open(AssetPath.CheckChildMessageDialogItemPath, parameter);
        }

        /// <inherit-doc/>
        public override void Setup(IMemory parameter)
        {
            // Parameter is assigned first because Attribute and OnYes both read it.
            Parameter = parameter;
            var checkChildMessage = Parameter.Get<Penguin.DM.ShopDM.CheckChildMessage>(CheckChildMessageKey);

            limitText.text = checkChildMessage.PurchaseLimit;
            currentText.text = checkChildMessage.PurchasedSnsCoinInThisMonth;
            upperText.text = checkChildMessage.Message1;

            lowerText.text = checkChildMessage.Message2;
            // The supplementary text is hidden when Message2 is null or empty, so no blank label
            // is left showing.
            lowerText.gameObject.SetActive(!string.IsNullOrEmpty(checkChildMessage.Message2));
        }

        /// <inherit-doc/>
        public override void OnYes()
        {
            // The dialog closes before the callback runs, and NullSafeInvoke tolerates a missing
            // onYes.
            DialogBase.Close();
            Parameter.Get<Action>(OnYesKey).NullSafeInvoke();
        }

        /// <inherit-doc/>
        public override void OnNo()
        {
            // No never runs the Yes callback and only closes the dialog before showing the
            // guidance message.
            DialogBase.Close();

            // いいえ押下時は案内メッセージを表示する
            MessageDialog.Open(
                LocaleDM.GetText("shop", "ui_View_Shop_CheckChildMessageDialogItem_2"),
                LocaleDM.GetText("shop", "ui_View_Shop_CheckChildMessageDialogItem_3"));
        }
    }
}
