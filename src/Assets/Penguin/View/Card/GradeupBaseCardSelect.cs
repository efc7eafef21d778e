/*
 * Lists the user's cards that can serve as the base of a grade-up and hands the chosen one to the
 * consumed-card selection sub-scene. OnLoad reads the saved filter and sort query for the
 * BaseCardGradeUp scene, wires the control button to OnCloseCardFilterDialog, and builds the tile
 * list through ReloadCardList. Cards that CardGradeupDM reports as normal are grayed out; tapping
 * one only plays an error sound and opens a message dialog. Tapping any other card opens
 * GradeupCardSelect with that card's user card id. LoadAssets supplies the thumbnail prefab the
 * tile list uses for its cells.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jackpot;
using Penguin.DM;
using Penguin.DM.Dbapi;
using Penguin.Extends;
using Penguin.Loader;
using Penguin.View.Common.Card;
using Penguin.View.Common.CardList;
using Penguin.View.Common.Dialog;
using Penguin.View.Common.Scroll;
using UnityEngine;
using CardThumbnail = Penguin.DM.CardThumbnail;

namespace Penguin.View.Card
{
    public class GradeupBaseCardSelect : SubSceneBase
    {
        [SerializeField]
        private GameObject commonListNode;

        [SerializeField]
        private PenguinTileList tileList;

        [SerializeField]
        private CardListControlButton cardListControlButton;

        [SerializeField]
        private LocalizedText messageText;

        /// <summary>
        /// Set through BindEntryPoint and used by the tap and long-press handlers, so it has to be
        /// bound before the user can touch a card.
        /// </summary>
        private EntryPoint entryPoint;

        public override string TransitionAssetPath
        {
            get
            {
                return AssetPath.ClearFadeTransitionPath;
            }
        }

        public void BindEntryPoint(EntryPoint entryPoint)
        {
            this.entryPoint = entryPoint;
        }

        public override IAsyncOperation LoadAssets()
        {
            return AssetLoader.LoadAsync<GameObject>(AssetPath.CardThumbnailPath, (GameObject prefab) => tileList.CellPrefab = prefab);
        }

        public override void OnLoad()
        {
            this.commonListNode.SetActive(true);
            this.messageText.gameObject.SetActive(false);
            FilterSorterQuery filterSorterQuery = FilterSorterDM.GetFilterSorterQuery(FilterSorterScene.BaseCardGradeUp);
            // The same handler is passed for both dialog callbacks, so closing either one reloads
            // the list and saves the query.
            this.cardListControlButton.Initialize(FilterSorterScene.BaseCardGradeUp, filterSorterQuery, new Action<FilterSorterQuery>(this.OnCloseCardFilterDialog), new Action<FilterSorterQuery>(this.OnCloseCardFilterDialog));
            this.ReloadCardList(filterSorterQuery);
        }

        public override void OnUnload()
        {
            this.commonListNode.SetActive(false);
            this.messageText.gameObject.SetActive(false);
            this.tileList.ClearAllCells();
        }

        #region CardList

        /// <summary>
        /// Rebuilds every cell from the query; the message text is shown only when nothing matches,
        /// for example when a filter excludes all cards.
        /// </summary>
        private void ReloadCardList(FilterSorterQuery cardQuery)
        {
            IList<CardThumbnail> gradeupBaseCardCards = CardGradeupDM.GetGradeupBaseCardCards(cardQuery);
            List<CardThumbnailObject> adaptorObjectList = gradeupBaseCardCards.Select((CardThumbnail x) => CardThumbnailObject.Generate(x, CardThumbnailPattern.Default)).ToList();
            // The gray-out rule is evaluated per adaptor, so the shading matches the check
            // OnClickCard makes.
            IList<CellAdaptor<CardThumbnailObject>> adaptorList = CellAdaptor<CardThumbnailObject>.CreateAdaptorList(adaptorObjectList, new Action<IAdaptor>(this.OnClickCard), null, new Action<IAdaptor>(this.OnLongPressCard), (IAdaptor x) => this.GrayOutRule(x));
            this.tileList.BindAdaptors<CardThumbnailObject>(adaptorList);
            this.messageText.gameObject.SetActive(adaptorObjectList.Count == 0);
        }

        private void OnCloseCardFilterDialog(FilterSorterQuery cardQuery)
        {
            ReloadCardList(cardQuery);
            // Saving after the reload lets the next OnLoad restore the same query through
            // GetFilterSorterQuery.
            FilterSorterDM.SaveFilterSorterQuery(FilterSorterScene.BaseCardGradeUp, cardQuery);
        }

        private void OnClickCard(IAdaptor adaptor)
        {
            CardThumbnailObject valueObject = (adaptor as CellAdaptor<CardThumbnailObject>).ValueObject;
            CardThumbnail cardThumbnail = valueObject.Data as CardThumbnail;
            // Normal cards cannot be a grade-up base, so the handler returns here without
            // navigating.
            if (CardGradeupDM.IsNormalCard(cardThumbnail.UserCardId))
            {
                SingletonMonoBehaviour<Sound>.Instance.Play(SoundDM.GetCueInfo(SoundEvent.CommonIdolCardCannotSelect));
                MessageDialog.Open(LocaleDM.GetText("card", "ui_View_Card_GradeupBaseCardSelect_2"), LocaleDM.GetText("card", "ui_View_Card_GradeupBaseCardSelect_1"));
                return;
            }

            SingletonMonoBehaviour<Sound>.Instance.Play(SoundDM.GetCueInfo(SoundEvent.CommonIdolCardSelect));
            IMemory parameter = GradeupCardSelect.CreateSubSceneParameter(cardThumbnail.UserCardId);
            this.entryPoint.LoadSubScene(SubSceneInfo.GradeupCardSelect, parameter, true);
        }

        private void OnLongPressCard(IAdaptor adaptor)
        {
            SingletonMonoBehaviour<Sound>.Instance.Play(SoundDM.GetCueInfo(SoundEvent.CommonIdolCardSelect));
            // Long press opens the detail view for any card, including grayed-out normal ones.
            this.entryPoint.OpenCardDetail(adaptor);
        }

        private bool GrayOutRule(IAdaptor adaptor)
        {
            CardThumbnailObject valueObject = (adaptor as CellAdaptor<CardThumbnailObject>).ValueObject;
            CardThumbnail cardThumbnail = valueObject.Data as CardThumbnail;
            return CardGradeupDM.IsNormalCard(cardThumbnail.UserCardId);
        }
        #endregion
    }
}
