/*
 * Scroll-list cell for one side story card. OnAwake builds a card thumbnail under cardRoot and the
 * new-icon visuals, and RebindAdaptor attaches the adaptor. OnUpdateCell reads the card and sets
 * the title, the new icon, the thumbnail's lock state, clickability and the object name. A click
 * plays the card-select sound and forwards to the bound adaptor's click event, which SideStoryCard
 * handles.
 */
using Jigbox.Components;
using Penguin.DM;
using Penguin.DM.Dbapi;
using Penguin.Extends;
using Penguin.View.Common.Card;
using Penguin.View.Common.Scroll;
using System;
using UnityEngine;
using CardThumbnail = Penguin.View.Common.Card.CardThumbnail;

namespace Penguin.View.StorySelect
{
    /// <summary>
    /// サイドストーリーのカードを表示するセル
    /// </summary>
    public class SideStoryCardCell : ViewBase, ICell
    {
        [SerializeField]
        private SimpleButton cellButton;

        [SerializeField]
        private Transform cardRoot;

        [SerializeField]
        private LocalizedText text;

        [SerializeField]
        private GameObject newIcon;

        [SerializeField]
        private GameObject newIconPrefab;

        private StorySelectSideDM.SideStoryCard sideStoryCard;

        private Action<StorySelectSideDM.SideStoryCard> onCardClick;

        private CardThumbnail cardImage;

        /// <summary>
        /// 使われているアダプタ
        /// </summary>
        private CellAdaptor<StorySelectSideDM.SideStoryCard> adaptor;

        /// <summary>
        /// セルに伝える
        /// </summary>
        /// <param name="adaptor">アダプタ</param>
        public void RebindAdaptor(IAdaptor adaptor)
        {
            // The previous adaptor's events are disabled before a recycled cell takes its new
            // adaptor.
            if (this.adaptor != null)
            {
                this.adaptor.SetCellEventEnabled(false);
            }
            // Precondition: the adaptor must be a CellAdaptor of SideStoryCard; any other type
            // casts to null and the next call throws.
            this.adaptor = adaptor as CellAdaptor<StorySelectSideDM.SideStoryCard>;
            this.adaptor.SetCellEventEnabled(true);
        }

        public void OnUpdateCell()
        {
            sideStoryCard = adaptor.ValueObject;

            text.text = sideStoryCard.Title;
            newIcon.SetActive(sideStoryCard.IsNew);

            Color edgeColor = sideStoryCard.IsCompleted ?
                UIColor.ColorType.PosiPink.GetColor() :
                UIColor.ColorType.BaseBlue.GetColor();

            // A card that is not owned counts as locked. It is drawn locked and cannot be clicked.
            var isLock = !sideStoryCard.Owned;//所持していないとき、ロック状態

            // The thumbnail value is generated from the card image with the side-story pattern,
            // then applied together with the lock flag.
            var cardThumbnailObj = CardThumbnailObject.Generate(sideStoryCard.CardImage, CardThumbnailPattern.SideStory);
            cardImage.ApplyValueObject(cardThumbnailObj, isLock, false);

            cellButton.Clickable = !isLock;

            // For example, card ID 1001 names the object "1001".
            gameObject.name = sideStoryCard.CardId.ToString();
        }

        protected override void OnAwake()
        {
            cellButton.AddEvent(InputEventType.OnClick, OnClick);
            // A synchronous load, so cardImage exists before any OnUpdateCell call uses it.
            var prefab = Penguin.Loader.AssetLoader.Load<GameObject>(AssetPath.CardThumbnailPath);
            var cardObj = Instantiate(prefab);
            cardObj.transform.SetParent(cardRoot, false);
            cardImage = cardObj.GetComponent<CardThumbnail>();

            // The new-icon visuals are created once; updates only toggle newIcon.
            Instantiate(newIconPrefab, newIcon.transform, false);
        }

        /// <summary>
        /// このセルがクリックされたときのコールバック
        /// </summary>
        private void OnClick()
        {
            SingletonMonoBehaviour<Sound>.Instance.Play(SoundDM.GetCueInfo(SoundEvent.CommonIdolCardSelect));
            // The sound plays even when no adaptor is bound, but the click is forwarded only when
            // one is.
            if (adaptor != null) { adaptor.InvokeClickEvent(); }
        }
    }
}
