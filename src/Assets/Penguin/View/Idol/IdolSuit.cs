/*
 * Shows the current idol's suit cards, owned and unowned, in a tile list and lets the player
 * change the suit on the shared Live2D model. Setup takes the idol from the passed Memory and
 * hands it to the EntryPoint. LoadAssets fetches the cell prefab, plus background and Live2D
 * assets when no idol model exists yet. OnLoad builds the list from the stored filter query.
 * ReloadList rebuilds the adaptors both at load and after the filter dialog confirms, and it
 * resets the selection to the card the idol currently wears.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jackpot;
using Jigbox.Components;
using Jigbox.Delegatable;
using Penguin.DM;
using Penguin.DM.Dbapi;
using CardSuit = Penguin.DM.IdolSuitDM.CardSuit;
using Penguin.Extends;
using Penguin.Loader;
using Penguin.View.Common;
using Penguin.View.Common.Button;
using Penguin.View.Common.Dialog;
using Penguin.View.Common.Card;
using Penguin.View.Common.Scroll;
using Penguin.View.Title;
using Penguin.View.Live2D;
using UnityEngine;

namespace Penguin.View.Idol
{
    /// <summary>
    /// e.g. アイドル情報 ⇒ アイドルスーツ画面
    /// </summary>
    public class IdolSuit : SubSceneBase
    {
        /// <summary>
        /// Set through BindEntryPoint; LoadAssets, OnLoad, Setup and the click handlers all
        /// dereference it, so it has to be bound before any of them run.
        /// </summary>
        private EntryPoint entryPoint = null;
        private Memory parameter = null;

        [SerializeField]
        private PenguinTileList tileView = null;

        [SerializeField]
        private SimpleButton filterButton = null;

        /// <summary>
        /// Holds the selected mark; SelectCard clears this adaptor's mark first, so ReloadList
        /// assigns it before calling SelectCard.
        /// </summary>
        private SelectableAdaptor<CardSuit> selectedCardSuit = null;
        private IList<SelectableAdaptor<CardSuit>> adaptors = null;

        public IdolSuit()
        {
        }

        public override string TransitionAssetPath
        {
            get
            {
                return AssetPath.ClearFadeTransitionPath;
            }
        }

        public void BindEntryPoint(EntryPoint e)
        {
            this.entryPoint = e;
        }

        /// <summary>
        /// The prefab load and the optional model loads are joined into one MixedAsyncOperation, so
        /// the caller waits for all of them together.
        /// </summary>
        public override IAsyncOperation LoadAssets()
        {
            List<IAsyncOperation> operations = new List<IAsyncOperation>();

            operations.Add(AssetLoader.LoadAsync<GameObject>(AssetPath.IdolSuitCellPath, prefab =>
            {
                this.tileView.CellPrefab = prefab;
            }));

            // 本来はOnLoadで行うべき項目です。
            // しかし、所持カード一覧から戻った際にOnLoadが呼ばれずに読み込みが漏れてしまっています。
            // その修正はタイトル画面⇒アイドル一覧⇒アイドルスーツでassetが未読の状態になるケースがあるため、一時的にこちらで対応しています。
            if (!this.entryPoint.Live2D.ExistsIdolModel)
            {
                operations.Add(this.entryPoint.LoadBackgroundAssets());
                operations.Add(this.entryPoint.LoadLive2DAssets());
            }

            return new MixedAsyncOperation(operations.ToArray());
        }

        public override void OnLoad()
        {
            FilterSorterQuery query = FilterSorterDM.GetFilterSorterQuery(FilterSorterScene.SuitList);
            this.ReloadList(query);

            // ロード時に選択によるロードシーン中にIdolTopの挨拶ボイスが再生されるため、該当条件は再生しない。
            if (!this.entryPoint.Live2D.IsPlayingAnyMotion)
            {
                this.entryPoint.Live2D.PlayAsync(IdolSuitDM.GetLoginVoiceMotion());
            }
        }

        /// <summary>
        /// A null param keeps the current idol and Live2D state as they are and only refreshes the
        /// title.
        /// </summary>
        public override void Setup(object param)
        {
            this.parameter = (Memory)param;
            if (this.parameter != null)
            {
                var idol = this.parameter.Get<Penguin.DM.Idol>(EntryPoint.IdolKey);
                this.entryPoint.UpdateCurrentIdol(idol);
                this.entryPoint.SetLive2DActive(true);
            }

            this.entryPoint.SetSceneTitle(LocaleDM.GetText("idol", "ui_View_Idol_IdolSuit_1"), LocaleDM.GetText("idol", "ui_View_Idol_IdolSuit_2"));
        }

        protected override void OnAwake()
        {
            this.filterButton.AddEvent(InputEventType.OnClick, this.OnClickFilterButton);
        }

        /// <summary>
        /// The old mark is cleared before the new one is set, so when the same adaptor is passed
        /// in, as ReloadList does, its mark still ends up set.
        /// </summary>
        private void SelectCard(SelectableAdaptor<CardSuit> cardSuit)
        {
            this.selectedCardSuit.SetSelectedMark(false);
            cardSuit.SetSelectedMark(true);
            this.selectedCardSuit = cardSuit;
        }

        /// <summary>
        /// Unowned cards only open the hint dialog and keep the current selection; owned cards move
        /// the mark at once, and the suit-change voice plays when SuitChange invokes the callback.
        /// </summary>
        private void OnClickCard(IAdaptor card)
        {
            SelectableAdaptor<CardSuit> selectCard = card as SelectableAdaptor<CardSuit>;

            // 未所持の場合は入手方法モーダルダイアログ表示
            if (selectCard.ValueObject.Owned == false)
            {
                MessageDialog.Open(IdolSuitDM.HintTitle, selectCard.ValueObject.Hint);
                return;
            }

            this.SelectCard(selectCard);
            this.entryPoint.SuitChange(selectCard.ValueObject.Card.CardId, () =>
            {
                this.entryPoint.Live2D.PlayAsync(IdolLive2DDM.GetSuitChangeVoiceMotion());
            });
        }

        private void OnClickFilterButton()
        {
            IMemory param = FilterDialogItem.CreateParameter(FilterSorterScene.SuitList);
            FilterDialogItem.OpenDialog(param, this.FilterCallback);
        }

        private void FilterCallback(IMemory parameter)
        {
            // A dialog closed without confirming leaves the list and the stored query untouched.
            bool shouldFilter = parameter.Get<bool>(FilterDialogItem.ShouldFilterParamKey);
            if (!shouldFilter)
            {
                return;
            }

            FilterSorterQuery query = parameter.Get<FilterSorterQuery>(FilterDialogItem.QueryParamKey);
            this.ReloadList(query);
        }

        private void ReloadList(FilterSorterQuery query)
        {
            // Without a card filter condition the method returns before anything is rebuilt or
            // saved.
            var card = query.Filters[FilterCondType.Card].FirstOrDefault() as CardFilterCondition;
            if (card == null)
            {
                return;
            }

            // The query is stored right after this lookup, so the next OnLoad rebuilds the list
            // with the same filter.
            IList<CardSuit> filteredList = IdolSuitDM.GetCardSuitList(this.entryPoint.CurrentIdol.IdolId, query);

            // フィルター条件の記憶
            FilterSorterDM.SaveFilterSorterQuery(FilterSorterScene.SuitList, query);

            this.adaptors = SelectableAdaptor<CardSuit>.CreateAdaptorList(filteredList, this.OnClickCard);

            if (card.Condition == CardFilterCond.All)
            {
                // フィルター条件が全の場合だけ空セルを補充する
                // ３列以下の場合は１行追加するように調整
                var narrowing = this.adaptors.Count % 4;
                // Pads to full rows of four and at least two rows. With 5 cards, 5 % 4 = 1, so 3
                // empties make 8. With 4 cards nothing is needed for the row, but 4 < 8 adds 4,
                // making 8. With 0 cards, 0 < 8 adds 4, making 4.
                var createEmptyLength = narrowing == 0 ? 0 : 4 - narrowing;
                if (this.adaptors.Count + createEmptyLength < 4 * 2)
                {
                    createEmptyLength += 4;
                }

                var emptyList = new List<CardSuit>();
                for (int i = 0; i < createEmptyLength; i++)
                {
                    emptyList.Add(null);
                }

                // These adaptors are built without a click handler, so OnClickCard is not attached
                // to the padding cells.
                var emptyAdaptors = SelectableAdaptor<CardSuit>.CreateAdaptorList(emptyList);

                (this.adaptors as List<SelectableAdaptor<CardSuit>>).AddRange(emptyAdaptors);
            }

            // The tile list takes CellAdaptor entries, so each SelectableAdaptor is cast before
            // binding.
            this.tileView.BindAdaptors(this.adaptors.Cast<CellAdaptor<CardSuit>>().ToList());

            // The selection is found among the rebuilt adaptors by the card id the idol currently
            // wears.
            this.selectedCardSuit = this.adaptors.FirstOrDefault(c => c.ValueObject.Card.CardId == this.entryPoint.CurrentIdol.SelectedCardId);
            PeLogger.Assert(this.selectedCardSuit != null, "現在着ているスーツのカードは見つかりません");
            this.SelectCard(this.selectedCardSuit);
        }
    }
}
