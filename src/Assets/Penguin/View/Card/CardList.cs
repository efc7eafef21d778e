/*
 * Card list sub-scene that shows the user's cards in a tile grid, filtered and sorted by the saved
 * CardList query, along with a card count. LoadAssets supplies the thumbnail cell prefab. OnLoad
 * enables the list nodes, wires the filter/sort button, fills the grid and shows the count, and
 * OnUnload hides those nodes and clears the cells. Closing the filter dialog rebuilds the grid and
 * then saves the query. A tap and a long press both play the select sound and ask the entry point
 * to open that card's detail.
 */
using System.Linq;
using UnityEngine;
using Jigbox.Components;
using Penguin.DM;
using Penguin.DM.Dbapi;
using Penguin.Extends;
using Penguin.Loader;
using Penguin.View.Common.Card;
using Penguin.View.Common.CardList;
using Penguin.View.Common.Scroll;

namespace Penguin.View.Card
{
    public class CardList : SubSceneBase
    {
        [SerializeField]
        private GameObject commonListNode;

        [SerializeField]
        private PenguinTileList tileList;

        [SerializeField]
        private CardListControlButton cardListControlButton;

        [SerializeField]
        private LocalizedText messageText;

        [SerializeField]
        private TextView cardNumText;

        private CellAdaptor<CardThumbnailObject> currentSelectAdaptor;

        private EntryPoint entryPoint;

        public override string TransitionAssetPath { get { return AssetPath.ClearFadeTransitionPath; } }

        public void BindEntryPoint(EntryPoint entryPoint)
        {
            this.entryPoint = entryPoint;
        }

        public override IAsyncOperation LoadAssets()
        {
            return AssetLoader.LoadAsync<GameObject>(AssetPath.CardThumbnailPath, prefab =>
            {
                tileList.CellPrefab = prefab;
            });
        }

        public override void Setup(object param)
        {
            base.Setup(param);

            // The remembered selection is cleared each time the sub-scene is set up.
            currentSelectAdaptor = null;
        }

        public override void OnLoad()
        {
            commonListNode.SetActive(true);
            // Hidden first, then shown again by ReloadCardList only when the query returns no
            // cards.
            messageText.gameObject.SetActive(false);

            var filterSorterQuery = FilterSorterDM.GetFilterSorterQuery(FilterSorterScene.CardList);
            cardListControlButton.Initialize(
                FilterSorterScene.CardList,
                filterSorterQuery,
                OnCloseCardFilterDialog,
                OnCloseCardFilterDialog);

            ReloadCardList(filterSorterQuery);

            // The count text's parent container is shown here and hidden again in OnUnload.
            cardNumText.transform.parent.gameObject.SetActive(true);
            cardNumText.Text = CardListDM.GetUserCardCount();
        }

        public override void OnUnload()
        {
            base.OnUnload();

            commonListNode.SetActive(false);
            messageText.gameObject.SetActive(false);
            // Empties the grid; the next OnLoad binds a fresh adaptor list.
            tileList.ClearAllCells();
            cardNumText.transform.parent.gameObject.SetActive(false);
        }

        private void ReloadCardList(DM.FilterSorterQuery cardQuery)
        {
            var cardList = CardListDM.GetCardListCards(cardQuery);
            // Each card becomes a CardThumbnailObject for the cell adaptor; OnClickCard goes in
            // the first handler slot and OnLongPressCard in the third.
            var cardDataList = cardList.Select(
                x => CardThumbnailObject.Generate(x)).ToList();
            var adaptors = CellAdaptor<CardThumbnailObject>.CreateAdaptorList(
                cardDataList, OnClickCard, null, OnLongPressCard, null);

            tileList.BindAdaptors(adaptors);

            messageText.gameObject.SetActive(cardDataList.Count == 0);
        }

        private void OnCloseCardFilterDialog(FilterSorterQuery cardQuery)
        {
            ReloadCardList(cardQuery);
            // The grid is rebuilt before the query is saved, so the list and the stored query
            // match after the dialog closes.
            FilterSorterDM.SaveFilterSorterQuery(FilterSorterScene.CardList, cardQuery);
        }

        private void OnClickCard(IAdaptor adaptor)
        {
            var cueType = SoundDM.GetCueInfo(DM.Dbapi.SoundEvent.CommonIdolCardSelect);
            SingletonMonoBehaviour<Sound>.Instance.Play(cueType);

            entryPoint.OpenCardDetail(adaptor);
        }

        private void OnLongPressCard(IAdaptor adaptor)
        {
            var cueType = SoundDM.GetCueInfo(DM.Dbapi.SoundEvent.CommonIdolCardSelect);
            SingletonMonoBehaviour<Sound>.Instance.Play(cueType);

            entryPoint.OpenCardDetail(adaptor);
        }
    }
}
