/*
 * Lets the player pick cards from a filtered list, previews the medals those cards would give, and
 * exchanges them after a limit check and a confirmation dialog. OnLoad restores the saved filter
 * query and fills the list. Each card tap, clear, reload or successful shop purchase calls
 * UpdatePreview, so the medal items and the count text follow the current selection. The execute
 * button is disabled on every reload or clear, and only a tap that leaves at least one card
 * selected enables it again. An exchange runs ValidateMedalLimit, then the confirm dialog, then
 * MedalDM.Exchange, whose callback reloads the list with the saved query and shows the result
 * dialog.
 */
using Jigbox;
using Jigbox.Components;
using Jigbox.Delegatable;
using Penguin.Loader;
using Penguin.DM;
using Penguin.DM.Dbapi;
using Penguin.View.Common.Dialog;
using Penguin.View.Common.Card;
using Penguin.View.Common.Effect;
using Penguin.View.Common.CardList;
using Penguin.View.Common.Scroll;
using Penguin.Extends;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using CardThumbnail = Penguin.DM.CardThumbnail;

namespace Penguin.View.Card
{
	/// <summary>
    /// メダル交換
    /// </summary>
    public class MedalExchange : SubSceneBase
    {
        /// <summary>
        /// カード一括決定ボタン
        /// </summary>
        [SerializeField]
        private CardListExecuteButton cardListExecuteButton;

        /// <summary>
        /// メダルショップボタン
        /// </summary>
        [SerializeField]
        private SimpleButton medalShopButton;

        /// <summary>
        /// カード選択リスト
        /// </summary>
        [SerializeField]
        private SelectableTileList selectableList;

        /// <summary>
        /// メダルアイテム
        /// </summary>
        [SerializeField]
        private MedalExchangeItem[] medalItems;

        /// <summary>
        /// カード選択 共通コンテンツ
        /// </summary>
        [SerializeField]
        private GameObject cardSelectCommonNode;

        /// <summary>
        /// カードの絞り込み　並び替えコントロールボタン
        /// </summary>
        [SerializeField]
        private CardListControlButton cardListControlButton;

        /// <summary>
        /// メッセージテキスト
        /// </summary>
        [SerializeField]
        private LocalizedText messageText;

        /// <summary>
        /// 獲得メダルテキスト
        /// </summary>
        [SerializeField]
        private LocalizedText selectedExchangeObjectText;

        /// <summary>
        /// 決定ボタン名
        /// </summary>
        private string executeText;

        /// <summary>
        /// 背景UIを表示するときのTransition情報のAssetPath
        /// </summary>
        public override string TransitionAssetPath
        {
            get { return AssetPath.ClearFadeTransitionPath; }
        }

        /// <summary>
        /// アセットロード
        /// </summary>
        /// <returns>IAsyncOperation</returns>
        public override IAsyncOperation LoadAssets()
        {
            return AssetLoader.LoadAsync<GameObject>(
                AssetPath.CardThumbnailPath,
                (prefab) =>
                {
                    // Every card cell the list creates when adaptors are bound is built from this
                    // prefab.
                    this.selectableList.CellPrefab = prefab;
                });
        }

        /// <summary>
        /// 準備終了時に呼ばれる
        /// </summary>
        public override void OnLoad()
        {
            // 一度保存されているかもしれないフィルター条件を取得してみる
            FilterSorterQuery savedQuery = FilterSorterDM.GetFilterSorterQuery(FilterSorterScene.MedalExchange);

            // The same handler is passed for both dialog callbacks, so either way of closing the
            // filter dialog reloads the list and saves the query. Starting from savedQuery keeps
            // the control button and the list on the same conditions.
            this.cardListControlButton.Initialize(FilterSorterScene.MedalExchange, savedQuery, this.OnCloseCardFilterDialog, this.OnCloseCardFilterDialog);
            this.messageText.gameObject.SetActive(false);
            // Besides binding the cards, this disables the execute button and refreshes the
            // preview, so the screen opens with the button inactive.
            this.ReloadCardList(savedQuery);
            this.cardSelectCommonNode.SetActive(true);
            // Binds the exchange and clear handlers and the label read in OnAwake again on every
            // load.
            this.cardListExecuteButton.Setup(this.OnClickExchangeButton, this.executeText, this.OnClickClearButton, 24);
        }

        /// <summary>
        /// 終了時に呼ばれる
        /// </summary>
        public override void OnUnload()
        {
            this.cardSelectCommonNode.SetActive(false);
            this.messageText.gameObject.SetActive(false);
            // Dropping the bound adaptors means the next OnLoad rebuilds the list from the saved
            // query.
            this.selectableList.Unbind();
        }

        /// <summary>
        /// Awake時に呼ばれる
        /// </summary>
        protected override void OnAwake()
        {
            // The label is read once here and reused by the Setup call in OnLoad.
            this.executeText = MedalDM.GetExcecuteButtonName();
            this.cardListExecuteButton.Setup(this.OnClickExchangeButton, this.executeText, this.OnClickClearButton, 24);
            this.medalShopButton.AddEvent(InputEventType.OnClick, this.OnClickMedalShopButton);
        }

        /// <summary>
        /// カードリストをリロードする
        /// </summary>
        /// <param name="cardQuery">抽出・並び替えの条件</param>
        private void ReloadCardList(FilterSorterQuery cardQuery)
        {
            // ロード時のボタンを非活性
            this.cardListExecuteButton.Clickable = false;

            // 交換可能なカードを取得
            var cards = MedalDM.GetMedalExchangeCards(cardQuery);
            var adaptors = cards.Select(x => CardThumbnailObject.Generate(x, CardThumbnailPattern.Default)).ToList();
            // OnClickCard handles taps and GrayOutRule decides which cells are drawn greyed; the
            // null arguments leave those other handlers unset.
            var cardAdaptors = SelectableAdaptor<CardThumbnailObject>.CreateAdaptorList(adaptors, this.OnClickCard, null, null, this.GrayOutRule);
            this.selectableList.BindAdaptors(cardAdaptors);
            // The message is shown only when the query returns no cards, for example when a filter
            // excludes every card.
            this.messageText.gameObject.SetActive(adaptors.Count == 0);

			this.UpdatePreview();
        }

        private void OnCloseCardFilterDialog(FilterSorterQuery cardQuery)
        {
            // Reloads with the conditions chosen in the dialog and stores them, so the next OnLoad
            // and the reload in ExchangeCallback use the same filter.
            this.ReloadCardList(cardQuery);
            FilterSorterDM.SaveFilterSorterQuery(FilterSorterScene.MedalExchange, cardQuery);
        }

        /// <summary>
        /// カードが押されたときのイベント
        /// </summary>
        /// <param name="adaptor">CardThumbnailObjectが格納されているアダプタ</param>
        private void OnClickCard(IAdaptor adaptor)
        {
            var cellAdaptor = (SelectableAdaptor<CardThumbnailObject>)adaptor;
            var card = (CardThumbnail)cellAdaptor.ValueObject.Data;
            // Uses the same three conditions as GrayOutRule, so a greyed cell ignores taps without
            // a sound or a change in selection.
            if (card.InDeck || card.IsLocked || !cellAdaptor.Selectable) { return; }

            Sound.Instance.Play(SoundDM.GetCueInfo(SoundEvent.CommonIdolCardSelect));
            // IsMaxSelect is passed as a method rather than a result, so the count is read at the
            // moment the list toggles.
            this.selectableList.ToggleSelected(cellAdaptor, this.IsMaxSelect);
            // The button follows the selection: deselecting the last card disables it again.
            this.cardListExecuteButton.Clickable = this.selectableList.GetSelectedCount() > 0;

			this.UpdatePreview();
        }

        /// <summary>
        /// グレーアウトかどうかを返す
        /// </summary>
        /// <param name="adaptor">部隊またはいずれでもないカードのアダプタ</param>
        /// <returns>グレーアウトかのフラグ</returns>
        private bool GrayOutRule(IAdaptor adaptor)
        {
            var cellAdaptor = (SelectableAdaptor<CardThumbnailObject>)adaptor;
            var card = (CardThumbnail)cellAdaptor.ValueObject.Data;
            // Any one of the three conditions is enough to grey a card.
            return card.InDeck || card.IsLocked || !cellAdaptor.Selectable;
        }

        /// <summary>
        /// 最大選択数かどうか
        /// </summary>
        /// <returns>最大選択数かのフラグ</returns>
        private bool IsMaxSelect()
        {
            // True once the count reaches the limit, e.g. with a limit of 20 it turns true at the
            // 20th selection, not after it.
            return this.selectableList.GetSelectedCount() >= CardLevelupDM.GetMaxConsumedCard();
        }

        /// <summary>
        /// プレビューを更新する
        /// </summary>
        private void UpdatePreview()
        {
            var adaptors = this.selectableList.GetSelectedAdaptors().Cast<SelectableAdaptor<CardThumbnailObject>>();
            var cardThumbnails = adaptors.Select(x => (CardThumbnail)x.ValueObject.Data);

            var medalItems = MedalDM.GetPreviewMedalList(cardThumbnails);
            // Items are matched to the preview list by position, so the list from
            // GetPreviewMedalList must hold at least as many entries as the medalItems array.
            for (int i = 0; i < this.medalItems.Length; i++)
            {
                this.medalItems[i].UpdateMedal(medalItems[i]);
            }

			var maxSelectedCount = MedalDM.GetMaxConsumedCard();
            var selectedCount = this.selectableList.GetSelectedCount();
            // Each number is right-aligned in two characters, e.g. 3 selected of 20 gives " 3/20".
            this.selectedExchangeObjectText.text = string.Format("{0,2}/{1,2}", selectedCount, maxSelectedCount);
        }

        /// <summary>
        /// 全解除ボタンを押した時のイベント
        /// </summary>
        private void OnClickClearButton()
        {
            // 決定ボタンを非活性
            this.cardListExecuteButton.Clickable = false;

            // 選択カードをクリア
            this.selectableList.ClearSelected();

            // プレビューを更新する
			this.UpdatePreview();
        }

        /// <summary>
        /// 決定ボタンを押した時のイベント
        /// </summary>
        private void OnClickExchangeButton()
		{
			var adaptors = this.selectableList.GetSelectedAdaptors().Cast<SelectableAdaptor<CardThumbnailObject>>();
            // Select is deferred, so Count() below and each later consumer, including the confirm
            // callback, enumerate the sequence again.
            var selected = adaptors.Select(x => (CardThumbnail)x.ValueObject.Data);

			if (selected.Count() == 0)
			{
				// With nothing selected the flow ends here with an error dialog, before any limit
				// check.
				MessageDialog.Open(MedalDM.GetErrorTitle(), MedalDM.GetNoCardSelected());
				return;
			}

            var parameter = CardConsumeConfirmDialogItem.CreateParameter(selected);
			// The confirm dialog opens only when the limit check passes; otherwise
			// ValidateErrorCallback shows the title and message it receives.
			MedalDM.ValidateMedalLimit(selected, () => CommonDialog.Open(AssetPath.MedalExchangeConfirmDialogItemPath, parameter, (t, p) => this.ConfirmDialogCallback(selected, t, p)), this.ValidateErrorCallback);
		}

        /// <summary>
        /// 確認ダイアログのコールバック
        /// </summary>
        /// <param name="selected">選択リスト</param>
        /// <param name="buttonType">押したボタンのタイプ</param>
        /// <param name="parameter">パラメータ</param>
        private void ConfirmDialogCallback(IEnumerable<CardThumbnail> selected, CommonDialog.ButtonType buttonType, Jackpot.IMemory parameter)
        {
            // Any button other than Yes ends the flow with the selection left unchanged.
            if (buttonType == CommonDialog.ButtonType.Yes)
            {
                MedalDM.Exchange(selected, this.ExchangeCallback);
            }
        }

        /// <summary>
        /// 実行成功のコールバック
        /// </summary>
        /// <param name="medals">メダル一覧</param>
        private void ExchangeCallback(IList<IItem> medals)
        {
            // カード一覧のリロード
            this.ReloadCardList(FilterSorterDM.GetFilterSorterQuery(FilterSorterScene.MedalExchange));

            // The reload above reads back the stored query, so the rebuilt list keeps the last
            // filter; the medals given to this callback are passed on to the result dialog.
            var parameter = MedalExchangeResultDialogItem.CreateParameter(medals);
            CommonDialog.Open(AssetPath.MedalExchangeResultDialogItemPath, parameter);
        }

        /// <summary>
        /// 実行失敗のコールバック
        /// </summary>
        /// <param name="title">エラータイトル</param>
        /// <param name="message">エラー文言</param>
		private void ValidateErrorCallback(string title, string message)
        {
            MessageDialog.Open(title, message);
        }

        /// <summary>
        /// メダルショップボタンを押した時のイベント
        /// </summary>
        private void OnClickMedalShopButton()
        {
            var parameter = Shop.MedalShopDialogItem.CreateParameter(this.PurchaseCallback);
            FullScreenDialog.Open(AssetPath.MedalShopDialogItemPath, parameter);
        }

        /// <summary>
        /// メダルショップでの購入後の処理
        /// </summary>
        /// <param name="success">成功かどうか</param>
        private void PurchaseCallback(bool success)
        {
            // Only the preview is refreshed after a purchase; the card list and selection stay as
            // they were, and a failed purchase changes nothing.
            if (success)
            {
                this.UpdatePreview();
            }
        }
    }
}
