/*
 * Menu dialog whose six buttons each open the same HistoryDetailDialogItem prefab with a different
 * HistoryType. Each click builds a new Memory and stores the type under
 * HistoryDetailDialogItem.HistoryTypeKey, which the detail dialog reads in Setup. The dialog
 * itself uses a large horizontal layout and a white custom button. That button's label and sound
 * come from the overrides here.
 */
using Jigbox.Components;
using Penguin.DM;
using Penguin.DM.Dbapi;
using Penguin.Extends;
using Penguin.View.Common.Dialog;
using Jackpot;
using System;
using UnityEngine;

namespace Penguin.View.Shop
{
    /// <summary>
    /// 過去コイン一覧表示
    /// </summary>
    public class HistoryListDialogItem : CommonDialogItemBase
    {
        /// <summary>
        /// 商品履歴閲覧ボタン
        /// </summary>
        [SerializeField]
        private SimpleButton shopButton;

        /// <summary>
        /// プレゼント履歴閲覧ボタン
        /// </summary>
        [SerializeField]
        private SimpleButton presentRecieveButton;

        /// <summary>
        /// SNSコイン取得履歴閲覧ボタン
        /// </summary>
        [SerializeField]
        private SimpleButton virtualMoneyAcquisitionButton;

        /// <summary>
        /// ガチャ履歴閲覧ボタン
        /// </summary>
        [SerializeField]
        private SimpleButton gachaButton;

        /// <summary>
        /// カード消費履歴閲覧ボタン
        /// </summary>
        [SerializeField]
        private SimpleButton cardConsumedButton;

        /// <summary>
        /// SNSコイン消費履歴閲覧ボタン
        /// </summary>
        [SerializeField]
        private SimpleButton virtualMoneyConsumedButton;

        /// <inherit-doc/>
        public override CommonDialog.DialogAttribute Attribute
        {
            get
            {
                // Unlike the detail dialog, which asks for a close button, this dialog requests a
                // white custom button; its label and sound are given by WhiteCustomButtonText and
                // CustomButtonSE below.
                return CommonDialog.DialogAttribute.WhiteCustomButton | CommonDialog.DialogAttribute.HorizonLarge;
            }
        }

        /// <inherit-doc/>
        public override string Title
        {
            get
            {
                // Title and button text are both looked up in the "shop" locale table, so they
                // follow the current language.
                return LocaleDM.GetText("shop", "ui_View_Shop_HistoryListDialogItem_1");
            }
        }

        /// <inherit-doc/>
        public override string WhiteCustomButtonText
        {
            get
            {
                return LocaleDM.GetText("shop", "history_WhiteCustomButtonText");
            }
        }

        /// <inherit-doc/>
        public override SoundCueInfo CustomButtonSE
        {
            get
            {
                // The custom button plays the common cancel cue rather than a confirm sound.
                return SoundDM.GetCueInfo(SoundEvent.CommonCancel);
            }
        }

        /// <inhrt-doc/>
        protected override void OnAwake()
        {
            // Handlers are registered once when the dialog wakes; each button must stay paired
            // with the handler that passes its own HistoryType.
            shopButton.AddEvent(InputEventType.OnClick, OnShopButtonClicked);
            presentRecieveButton.AddEvent(InputEventType.OnClick, OnPresentRecieveButtonClicked);
            virtualMoneyAcquisitionButton.AddEvent(InputEventType.OnClick, OnVirtualMoneyAcquisitionButtonClicked);
            gachaButton.AddEvent(InputEventType.OnClick, OnGachaButtonClicked);
            cardConsumedButton.AddEvent(InputEventType.OnClick, OnCardConsumedButtonClicked);
            virtualMoneyConsumedButton.AddEvent(InputEventType.OnClick, OnVirtualMoneyConsumedButtonClicked);
        }

        /// <summary>
        /// 商品履歴表示
        /// </summary>
        private void OnShopButtonClicked()
        {
            // A new Memory per click keeps parameters from carrying over between dialogs; the key
            // must be the one HistoryDetailDialogItem.Setup reads, or the detail dialog gets no
            // history type.
            var parameter = new Memory();
            parameter.Set(HistoryDetailDialogItem.HistoryTypeKey, HistoryType.Shop);
            CommonDialog.Open(AssetPath.HistoryDetailDialogItemPath, parameter);
        }

        /// <summary>
        /// プレゼント履歴表示
        /// </summary>
        private void OnPresentRecieveButtonClicked()
        {
            // Same pattern as the shop button, but the detail dialog will fetch and title received
            // presents.
            var parameter = new Memory();
            parameter.Set(HistoryDetailDialogItem.HistoryTypeKey, HistoryType.PresentReceive);
            CommonDialog.Open(AssetPath.HistoryDetailDialogItemPath, parameter);
        }

        /// <summary>
        /// SNSコイン取得履歴表示
        /// </summary>
        private void OnVirtualMoneyAcquisitionButtonClicked()
        {
            // Opens the detail dialog for coin acquisition history.
            var parameter = new Memory();
            parameter.Set(HistoryDetailDialogItem.HistoryTypeKey, HistoryType.VirtualMoneyAcquisition);
            CommonDialog.Open(AssetPath.HistoryDetailDialogItemPath, parameter);
        }

        /// <summary>
        /// ガチャ履歴表示
        /// </summary>
        private void OnGachaButtonClicked()
        {
            // Opens the detail dialog for gacha history.
            var parameter = new Memory();
            parameter.Set(HistoryDetailDialogItem.HistoryTypeKey, HistoryType.Gacha);
            CommonDialog.Open(AssetPath.HistoryDetailDialogItemPath, parameter);
        }

        /// <summary>
        /// カード消費・獲得ダイアログ
        /// </summary>
        private void OnCardConsumedButtonClicked()
        {
            // Opens the detail dialog for card consumption history; the handler's summary also
            // mentions acquisition, but only HistoryType.CardConsumed is passed.
            var parameter = new Memory();
            parameter.Set(HistoryDetailDialogItem.HistoryTypeKey, HistoryType.CardConsumed);
            CommonDialog.Open(AssetPath.HistoryDetailDialogItemPath, parameter);
        }

        /// <summary>
        /// SNSコイン使用履歴ダイアログ
        /// </summary>
        private void OnVirtualMoneyConsumedButtonClicked()
        {
            // Opens the detail dialog for coin consumption history, the counterpart of the
            // acquisition button.
            var parameter = new Memory();
            parameter.Set(HistoryDetailDialogItem.HistoryTypeKey, HistoryType.VirtualMoneyConsumed);
            CommonDialog.Open(AssetPath.HistoryDetailDialogItemPath, parameter);
        }
    }
}
