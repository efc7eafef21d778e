/*
 * Acts as a scroll-list cell for a small card thumbnail that draws its content from a bound
 * CellAdaptor. When the list updates or refreshes the cell, it reads the adaptor's value object,
 * gray-out flag and, for a selectable adaptor, the selected mark. It then sets the lock, deck and
 * comparison-arrow icons, lets CardThumbnailBase do the shared layout, and loads the small
 * thumbnail plus its background. Click and long press are forwarded to the adaptor.
 */
using static Penguin.DM.DeckCardDM;
using Penguin.Extends;
using UnityEngine;
using Jigbox.Tween;
using Penguin.DM.Dbapi;
using Penguin.Loader;
using Penguin.View.Common.Scroll;
using Penguin.DM;
using UnityEngine.UI;

namespace Penguin.View.Common.Card
{
    public class CardThumbnail : CardThumbnailBase, ICell, IRefreshEvent
    {
        [SerializeField]
        private GameObject lockIcon;
        [SerializeField]
        private GameObject inDeckIcon;
        [SerializeField]
        private Image upArrow;
        [SerializeField]
        private Image downArrow;
        private CellAdaptor<CardThumbnailObject> adaptor;

        /// <summary>
        /// セルで使われている物と同じアダプタをバインドします
        /// </summary>
        public void RebindAdaptor(IAdaptor adaptor)
        {
            // 今までのアダプタを解除
            if (this.adaptor != null)
            {
                this.adaptor.SetCellEventEnabled(false);
            }

            // アダプタを正常に再割り当て
            this.adaptor = adaptor as CellAdaptor<CardThumbnailObject>;
            // The adaptor must be a CellAdaptor<CardThumbnailObject>; any other type makes the
            // cast yield null.
            this.adaptor.SetCellEventEnabled(true);
        }

        public void OnUpdateCell()
        {
            bool selected = false;
            // Adaptors that do not implement ISelectableAdaptor always show the cell unselected.
            var selectable = adaptor as ISelectableAdaptor;
            if (selectable != null)
            {
                selected = selectable.SelectedMark;
            }

            ApplyValueObject(adaptor.ValueObject, adaptor.GrayOut, selected);
        }

        public void OnRefreshCell()
        {
            OnUpdateCell();
        }

        public void EnbaleButton(bool value)
        {
            this.button.enabled = value;
        }

        public void ApplyValueObject(CardThumbnailObject valueObject, bool grayOut = false, bool selected = false)
        {
            var valueIcon = valueObject.Data;

            // Lock and in-deck icons need both the layout flag and the data flag, and they apply
            // only to Penguin.DM.CardThumbnail data; other data types hide them.
            var normal = valueIcon as Penguin.DM.CardThumbnail;
            if (normal != null)
            {
                lockIcon.SetActive(valueObject.ShowLock && normal.IsLocked);
                inDeckIcon.SetActive(valueObject.ShowDeck && normal.InDeck);
            }
            else
            {
                lockIcon.SetActive(false);
                inDeckIcon.SetActive(false);
            }

            var deck = valueIcon as DeckCardThumbnail;
            if (deck != null)
            {
                // Arrows are suppressed for a card already in the deck, which requires the data to
                // be a Penguin.DM.CardThumbnail as well as a DeckCardThumbnail.
                bool isInDeck = normal != null && normal.InDeck;
                upArrow.gameObject.SetActive(valueObject.ShowCompareArrow && deck.CompareUp && !isInDeck);
                downArrow.gameObject.SetActive(valueObject.ShowCompareArrow && deck.CompareDown && !isInDeck);
            }
            else
            {
                upArrow.gameObject.SetActive(false);
                downArrow.gameObject.SetActive(false);
            }

            base.ApplyValueObject(valueObject, grayOut, selected);

            if (valueIcon != null)
            {
                // The second path feeds the background image in CardThumbnailBase.LoadSuccess.
                // AsyncImage skips the load when the first path matches the one already shown, so
                // a recycled cell showing the same card does not reload.
                LoadImages(new[]
                {
                    valueIcon.Image.ThumbnailSmallAssetPath,
                    valueIcon.Image.ThumbnailSmallBackgroundAssetPath,

                });
            }
        }

        protected override void OnClick()
        {
            // With no adaptor bound, the tap is ignored.
            if (adaptor != null)
            {
                adaptor.InvokeClickEvent();
            }
        }

        protected override void OnLongPress()
        {
            if (adaptor != null)
            {
                adaptor.InvokeLongPressEvent();
            }
        }
    }
}
