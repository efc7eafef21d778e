/*
 * A sub-scene that lists one idol's side story cards in a tile list. LoadAssets fetches the cell
 * prefab, and Setup receives the Idol and sets the title through the entry point. OnLoad assigns
 * the prefab and binds one adaptor per card. Clicking a card loads the SideStoryEpisode sub-scene
 * with that card. BindEntryPoint must be called before Setup, because Setup uses the entry point.
 */
using Penguin.DM;
using Penguin.DM.Dbapi;
using Penguin.View.Common.Scroll;
using System.Collections.Generic;
using UnityEngine;
using Penguin.Loader;
using Jackpot;
using System;

namespace Penguin.View.StorySelect
{
    /// <summary>
    /// サイドストーリーのカードリスト
    /// </summary>
    public class SideStoryCard : SubSceneBase
    {
        [SerializeField]
        private PenguinTileList listView;

        private EntryPoint entryPoint;

        private GameObject cellPrefab;

        private Penguin.DM.Idol idol;

        private List<StorySelectSideDM.SideStoryCard> storyCardList;

        public override string TransitionAssetPath
        {
            get { return AssetPath.ClearFadeTransitionPath; }
        }

        /// <summary>
        /// アセットのロード
        /// </summary>
        /// <returns>非同期ロード</returns>
        public override IAsyncOperation LoadAssets()
        {
            // The callback keeps the loaded prefab for OnLoad, so loading must finish before
            // OnLoad runs.
            return AssetLoader.LoadAsync<GameObject>(AssetPath.SideStoryCardCellPath, prefab => cellPrefab = prefab, null);
        }

        public void BindEntryPoint(EntryPoint e)
        {
            this.entryPoint = e;
        }

        public override void Setup(object param)
        {
            base.Setup(param);
            // The parameter must be a Penguin.DM.Idol; any other type makes the cast throw.
            idol = (Penguin.DM.Idol)param;

            entryPoint.SetTitle(
                string.Format(LocaleDM.GetText("story", "ui_View_StorySelect_SideStory_SideStoryEpisode_1")),
                LocaleDM.GetText("story", "ui_View_StorySelect_SideStory_SideStoryEpisode_2"));
        }

        public override void OnUnload()
        {
            base.OnUnload();

            // Cells are cleared on unload, and OnLoad binds a fresh adaptor list.
            listView.ClearAllCells();
        }

        public override void OnLoad()
        {
            // Assigned before binding, so the cells created for the adaptors use this prefab.
            listView.CellPrefab = cellPrefab;

            ReloadSideStoryEpisodeList();
        }

        /// <summary>
        /// リスト再描画
        /// </summary>
        private void ReloadSideStoryEpisodeList()
        {
            // The card list is fetched again for the current idol on every load.
            storyCardList = StorySelectSideDM.GetSideStoryCardList(idol.IdolId);

            //スクロールリストの初期化
            var adaptors = CellAdaptor<StorySelectSideDM.SideStoryCard>.CreateAdaptorList(storyCardList, OnCardClick, null, null, null);
            listView.BindAdaptors(adaptors);
        }
        /// <summary>
        /// カードクリック時
        /// </summary>
        /// <param name="adaptor">カードアダプタ</param>
        private void OnCardClick(IAdaptor adaptor)
        {
            // Assumes the adaptor comes from the list bound above, so the cast to the
            // SideStoryCard adaptor succeeds.
            StorySelectSideDM.SideStoryCard card = (adaptor as CellAdaptor<StorySelectSideDM.SideStoryCard>).ValueObject;

            // SideStoryEpisode.Setup reads the card back from this Memory under its own key.
            IMemory param = SideStoryEpisode.CreateParameter(card);
            entryPoint.LoadSubScene(new SubScene(SubSceneInfo.SideStoryEpisode, param), true);
        }

        /// <summary>
        /// コンテンツボードを開く
        /// </summary>
        /// <param name="cardId">カードID</param>
        private void OpenContentBoard(int cardId)
        {
            // Only the card ID is stored, under the content board's key, and the board opens as a
            // full-screen dialog.
            var memory = new Memory();
            memory.Set(Card.ContentBoardDialogItem.CardIdParamKey, cardId);
            Common.Dialog.FullScreenDialog.Open(AssetPath.ContentBoardDialogItemPath, memory);
        }
    }
}
