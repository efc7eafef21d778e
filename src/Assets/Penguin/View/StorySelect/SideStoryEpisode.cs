/*
 * A sub-scene for one side story card: it shows the card image, lists the card's episodes, and
 * steps to the previous or next owned card of the same idol. Setup takes the card from its Memory
 * parameter, or looks it up by content-board card ID when the card is absent, and then loads the
 * idol's owned cards for stepping. OnLoad builds the card view and binds one adaptor per episode.
 * An unlocked episode opens its story after the download dialog. A locked episode offers the
 * content board, whose close callback refreshes the adaptors in place.
 */
using Jigbox.Components;
using Penguin.DM;
using Penguin.DM.Dbapi;
using Penguin.Extends;
using Penguin.View.Common.Dialog;
using Penguin.View.Common.Scroll;
using Penguin.View.Story;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Penguin.Loader;
using Jackpot;
using System;

namespace Penguin.View.StorySelect
{
    /// <summary>
    /// サイドストーリーのエピソードリスト
    /// </summary>
    public class SideStoryEpisode : SubSceneBase
    {
        [SerializeField]
        private RectTransform cardRoot;

        [SerializeField]
        private PenguinScrollList listView;

        [SerializeField]
        private Text title;

        [SerializeField]
        private SimpleButton nextButton;

        [SerializeField]
        private SimpleButton prevButton;

        /// <summary>
        /// This key is shared by CreateParameter, Setup and the Memory passed to the story.
        /// </summary>
        private static readonly string SideStoryCardKey = "SideStoryCard";

        private EntryPoint entryPoint;

        private StorySelectSideDM.SideStoryCard sideStoryCard;

        private IList<CellAdaptor<StorySelectSideDM.SideStoryEpisode>> adaptors;

        private List<StorySelectSideDM.SideStoryCard> currentIdolCardList;

        private GameObject cardPrefab;

        public override string TransitionAssetPath
        {
            get { return AssetPath.ClearFadeTransitionPath; }
        }
        /// <summary>
        /// Builds the Memory shape that Setup reads. SideStoryCard and the card-stepping methods
        /// use it too.
        /// </summary>
        public static IMemory CreateParameter(StorySelectSideDM.SideStoryCard sideStoryCard)
        {
            var memory = new Memory();
            memory.Set<StorySelectSideDM.SideStoryCard>(SideStoryCardKey, sideStoryCard);
            return memory;
        }

        public void BindEntryPoint(EntryPoint e)
        {
            this.entryPoint = e;
        }

        public override void Setup(object param)
        {
            // The parameter must be a Memory; any other type gives null, and the next Get then
            // throws.
            var memory = param as Memory;
            sideStoryCard = memory.Get<StorySelectSideDM.SideStoryCard>(SideStoryCardKey);

            //メモリからとれなかったらコンテンツボードのリンクから来た想定でIDを持ちだす
            if (sideStoryCard == null)
            {
                // Fallback path: the Memory holds a card ID under the content board's key instead
                // of a card.
                var cardId = memory.Get<int>(Card.ContentBoardDialogItem.CardIdParamKey);
                sideStoryCard = StorySelectSideDM.GetSideStoryCard(cardId);
            }

            // Only owned cards are listed, so NextCard and PrevCard cycle through owned cards
            // only.
            currentIdolCardList = StorySelectSideDM.GetSideStoryCardOwnedList(sideStoryCard.IdolId);

            entryPoint.SetTitle(
                string.Format(LocaleDM.GetText("story", "ui_View_StorySelect_SideStory_SideStoryEpisode_1")),
                LocaleDM.GetText("story", "ui_View_StorySelect_SideStory_SideStoryCard_2"));
        }

        public override IAsyncOperation LoadAssets()
        {
            // The prefab is kept for OnLoad, which instantiates it.
            return AssetLoader.LoadAsync<GameObject>(AssetPath.CardPath, pool => cardPrefab = pool, null);
        }

        public override void OnLoad()
        {
            //カードの描画
            var cardGameObject = FindObjectOfType<Common.Card.Card>();
            if (cardGameObject != null)
            {
                //先読みで消えそうになっている場合がある
                Destroy(cardGameObject.gameObject);
            }
            var card1 = Instantiate(cardPrefab);
            card1.transform.localScale = Vector3.one;
            var card = card1.GetComponent<Common.Card.Card>();

            RectTransform rt = card.transform as RectTransform;
            // Sized to cardRoot before parenting. SetParent with false keeps this size and the
            // local scale.
            rt.sizeDelta = cardRoot.sizeDelta;

            card.transform.SetParent(cardRoot, false);
            card.SetCardImage(sideStoryCard.CardImage.Image);
            //親要素にフィットさせる
            card.SetParentSize();

            //リストの描画
            List<StorySelectSideDM.SideStoryEpisode> sideStoryEpisodeList = StorySelectSideDM.GetSideStoryEpisodeList(sideStoryCard.CardId);
            // One adaptor per episode, with OnClickCell as the handler. The list is kept so the
            // content board callback can update it.
            adaptors = CellAdaptor<StorySelectSideDM.SideStoryEpisode>.CreateAdaptorList(sideStoryEpisodeList, OnClickCell);
            listView.BindAdaptors(adaptors);

            title.text = sideStoryCard.Title;

            CheckAppReview();
        }
        public override void OnUnload()
        {
            // Cells are cleared, and OnLoad rebuilds them from a fresh episode list.
            listView.ClearAllCells();
        }

        protected override void OnAwake()
        {
            nextButton.AddEvent(InputEventType.OnClick, NextCard);
            prevButton.AddEvent(InputEventType.OnClick, PrevCard);
        }

        private void OnClickCell(IAdaptor adaptor)
        {
            CellAdaptor<StorySelectSideDM.SideStoryEpisode> selectedAdaptor = adaptor as CellAdaptor<StorySelectSideDM.SideStoryEpisode>;
            StorySelectSideDM.SideStoryEpisode episode = selectedAdaptor.ValueObject;

            // A locked episode only opens a confirmation dialog. Yes leads to the content board,
            // and the story is never opened from this path.
            if (episode.IsLocked)
            {
                SingletonMonoBehaviour<Sound>.Instance.Play(SoundDM.GetCueInfo(SoundEvent.CommonDecision));
                MessageDialog.Open(
                    LocaleDM.GetText("story", "ui_View_StorySelect_SideStory_SideStoryEpisodeCell_3"),
                    LocaleDM.GetText("story", "ui_View_StorySelect_SideStory_SideStoryEpisodeCell_2"),
                    new CommonDialogItemBase.CustomDialogParameter() { YesButtonText = LocaleDM.GetText("story", "ui_View_StorySelect_SideStory_SideStoryEpisodeCell_4") },
                    CommonDialog.DialogAttribute.YesButton | CommonDialog.DialogAttribute.NoButton,
                    (buttonType, param) =>
                    {
                        if (buttonType == CommonDialog.ButtonType.Yes)
                        {
                            OnOpenContentBoardDetail();
                        }
                    });
                return;
            }
            SingletonMonoBehaviour<Sound>.Instance.Play(SoundDM.GetCueInfo(SoundEvent.CommonDecisionStart));

            //サイドストーリーカードに戻れるように前のページを消しておく
            Transition.PopSubScene(SceneInfo.StorySelect);

            // This parameter drives both the download dialog and the story that opens afterwards.
            StorySideParam storyParam = StorySelectSideDM.GetStorySideParam(episode);

            var memory = new Memory();
            // Records this card so the story is opened with SubSceneInfo.SideStoryEpisode and a
            // Memory in the shape Setup reads.
            memory.Set<StorySelectSideDM.SideStoryCard>(SideStoryCardKey, this.sideStoryCard);
            //ダウンロードしてから描画。
            StorySubScene.OpenDownloadCapacityDialog(storyParam, () =>
            {
                StorySubScene.Open(storyParam, SubSceneInfo.SideStoryEpisode, memory);
            });
        }

        private void OnOpenContentBoardDetail()
        {
            var memory = new Memory();
            memory.Set(Card.ContentBoardDialogItem.CardIdParamKey, sideStoryCard.CardId);

            // When the board closes, episodes are fetched again and each existing adaptor is
            // updated by index, so the cells stay bound. The two counts are expected to match, and
            // a difference is logged.
            FullScreenDialog.Open(AssetPath.ContentBoardDialogItemPath, memory,
                    (IMemory retMemory) =>
                    {
                        //コンテンツボードで見たストーリーのロック状態を更新
                        List<StorySelectSideDM.SideStoryEpisode> sideStoryEpisodeList = StorySelectSideDM.GetSideStoryEpisodeList(sideStoryCard.CardId);
                        if (adaptors.Count != sideStoryEpisodeList.Count)
                        {
                            PeLogger.Error("更新情報がおかしいです");
                        }
                        for (int i = 0; i < adaptors.Count; i++)
                        {
                            adaptors[i].UpdateValueObject(sideStoryEpisodeList[i]);
                        }
                    });
        }

        /// <summary>
        /// レビュー案内ダイアログが必要かどうかチェック
        /// </summary>
        private void CheckAppReview()
        {
            StorySelectSideDM.IsRequiredAppReview();
        }

        #region カード切り替え
        private void NextCard()
        {
            // -1 means the current card is not in the owned list; in that case the method logs and
            // stays on the current card.
            var currentIndex = currentIdolCardList.FindIndex(s => s.CardId == sideStoryCard.CardId);
            if (currentIndex == -1)
            {
                PeLogger.Error("選択中のカードが、選択中のアイドルのカードではありません");
                return;
            }

            currentIndex++;
            // Wraps around at the end: with 3 cards, index 2 steps to 0.
            currentIndex %= currentIdolCardList.Count;

            IMemory memory = CreateParameter(currentIdolCardList[currentIndex]);
            // Reloads this same sub-scene type with the next card's parameter.
            entryPoint.LoadSubScene(new SubScene(SubSceneInfo.SideStoryEpisode, memory), false);
        }

        private void PrevCard()
        {
            var currentIndex = currentIdolCardList.FindIndex(s => s.CardId == sideStoryCard.CardId);
            if (currentIndex == -1)
            {
                PeLogger.Error("選択中のカードが、選択中のアイドルのカードではありません");
                return;
            }

            // Adding Count - 1 before the modulo steps back one place without going negative. With
            // 3 cards, index 0 becomes 2 and index 2 becomes 1.
            currentIndex += (currentIdolCardList.Count - 1);
            currentIndex %= currentIdolCardList.Count;

            IMemory memory = CreateParameter(currentIdolCardList[currentIndex]);
            entryPoint.LoadSubScene(new SubScene(SubSceneInfo.SideStoryEpisode, memory), false);
        }
        #endregion
    }
}
