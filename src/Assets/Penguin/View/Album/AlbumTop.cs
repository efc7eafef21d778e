/*
 * Builds the album screen's thumbnail grid from the saved Album filter/sort query. It shows an
 * owned/total counter and an empty-list message, and opens a full-screen detail dialog when an
 * owned card is tapped. The prefab loaded in LoadAssets becomes the tile list's cell template for
 * the cells that ReloadThumbnailList binds. OnLoad gives the query to the control button and
 * passes the same close handler for both callbacks. That handler rebuilds the grid and then saves
 * the query, so the chosen filter is read back on the next OnLoad.
 */
using System;
using System.Linq;
using Jigbox.Components;
using Penguin.Extends;
using Penguin.Loader;
using Penguin.View.Common.CardList;
using Penguin.View.Common.Scroll;
using UnityEngine;

namespace Penguin.View.Album
{
    public class AlbumTop : SubSceneBase
    {
        private EntryPoint entryPoint;
        [SerializeField]
        private CardListControlButton cardListControlButton;

        [SerializeField]
        private PenguinTileList tileView;

        [SerializeField]
        private LocalizedText owned;

        [SerializeField]
        private LocalizedText messageText;

        public void BindEntryPoint(EntryPoint e)
        {
            entryPoint = e;
        }

        public override IAsyncOperation LoadAssets()
        {
            // The loaded prefab is assigned as CellPrefab, and the cells bound later in
            // ReloadThumbnailList are built from it.
            return AssetLoader.LoadAsync<GameObject>(AssetPath.AlbumThumbnailPath, prefab =>
            {
                tileView.CellPrefab = prefab;
            });
        }

        public override void OnLoad()
        {
            var cardQuery = DM.FilterSorterDM.GetFilterSorterQuery(DM.Dbapi.FilterSorterScene.Album);
            cardListControlButton.Initialize(
                DM.Dbapi.FilterSorterScene.Album,
                cardQuery,
                OnCloseCardFilterDialog,
                OnCloseCardFilterDialog);
            ReloadThumbnailList(cardQuery);
        }

        private void ReloadThumbnailList(Penguin.DM.FilterSorterQuery cardQuery)
        {
            var cardList = DM.AlbumDM.GetAlbumCardThumbnailList(cardQuery);
            var adaptors = CellAdaptor<DM.AlbumDM.AlbumCardThumbnail>.CreateAdaptorList(cardList, OnClickCard, null, null, null);
            tileView.BindAdaptors(adaptors);

            // Counts over the whole returned list: with 3 owned thumbnails out of 10, the label
            // reads "3/10".
            owned.text = string.Format("{0}/{1}", cardList.Count(x => x.Owned), cardList.Count);

            // The message shows only when the query yields no thumbnails, for example when a
            // filter excludes every card.
            messageText.gameObject.SetActive(adaptors.Count == 0);
        }

        private void OnCloseCardFilterDialog(DM.FilterSorterQuery cardQuery)
        {
            ReloadThumbnailList(cardQuery);
            DM.FilterSorterDM.SaveFilterSorterQuery(DM.Dbapi.FilterSorterScene.Album, cardQuery);
        }

        private void OnClickCard(IAdaptor adaptor)
        {
            var data = (adaptor as CellAdaptor<DM.AlbumDM.AlbumCardThumbnail>).ValueObject;
            // Taps on unowned thumbnails do nothing, so no detail dialog opens for them.
            if (!data.Owned)
            {
                return;
            }

            var card = DM.AlbumDM.GetAlbumCardById(data);
            var memory = AlbumDetailDialogItem.CreateParameter(card);
            Common.Dialog.FullScreenDialog.Open(AssetPath.AlbumDetailDialogItemPath, memory);
        }
    }
}
