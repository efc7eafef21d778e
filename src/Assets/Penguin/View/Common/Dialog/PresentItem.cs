/*
 * Shows one present as a scroll-list cell: its detail text, its date, and either a card thumbnail
 * or an item thumbnail. OnAwake builds both thumbnails once per cell, each inside its own
 * container. Every update fills the view from whichever adaptor is currently bound and then shows
 * only the container that matches the present's type. RebindAdaptor swaps the bound adaptor. The
 * receive button forwards its click to that adaptor.
 */
using Jigbox.Components;
using Jigbox.Delegatable;
using Penguin.DM;
using Penguin.Extends;
using Penguin.View.Common.Card;
using CardThumbnail = Penguin.View.Common.Card.CardThumbnail;
using Penguin.View.Common.Item;
using Penguin.View.Common.Scroll;
using UnityEngine;

namespace Penguin.View.Common.Dialog
{
    public class PresentItem : ViewBase, ICell
    {
        [SerializeField]
        private RectTransform itemThumbnailContainer;
        [SerializeField]
        private RectTransform cardThumbnailContainer;
        private ItemElement item;
        private CardThumbnail card;
        [SerializeField]
        private TextView detail;
        [SerializeField]
        private LocalizedText date;
        [SerializeField]
        private SimpleButton receiveButton;

        private CellAdaptor<PresentBoxDM.Present> adaptor;

        private static readonly int Interval = 1;

        /// <summary>
        /// Called when a recycled cell is given a new adaptor. Cell events are switched off on the
        /// previous one so that only the newly bound adaptor has them enabled.
        /// </summary>
        public void RebindAdaptor(IAdaptor adaptor)
        {
            if (this.adaptor != null) this.adaptor.SetCellEventEnabled(false);
            // The argument must be a CellAdaptor<PresentBoxDM.Present>. Any other type casts to
            // null, and the next line then throws.
            this.adaptor = adaptor as CellAdaptor<PresentBoxDM.Present>;
            this.adaptor.SetCellEventEnabled(true);
        }

        public void OnUpdateCell()
        {
            UpdateView();
        }

        protected override void OnAwake()
        {
            // The handler reads the adaptor field at click time, so it follows later rebinds. The
            // null check covers clicks that arrive before any adaptor is bound.
            receiveButton.AddEvent(InputEventType.OnClick, () =>
            {
                if (adaptor != null) adaptor.InvokeClickEvent();
            });
            // SetParent with false keeps the prefab's local layout instead of its world position.
            // Copying sizeDelta makes the thumbnail fill its container.
            var cardThumbnailAsset = Loader.AssetLoader.Load<GameObject>(AssetPath.CardThumbnailPath);
            var newCardThumbnail = Instantiate(cardThumbnailAsset);
            newCardThumbnail.SetActive(true);
            var newCardThumbnailRectTransform = (RectTransform)newCardThumbnail.transform;
            newCardThumbnailRectTransform.SetParent(cardThumbnailContainer, false);
            newCardThumbnailRectTransform.sizeDelta = cardThumbnailContainer.sizeDelta;
            card = newCardThumbnail.GetComponent<CardThumbnail>();
            var itemThumbnailAsset = Loader.AssetLoader.Load<GameObject>(AssetPath.ItemThumbnailPath);
            var newItemThumbnail = Instantiate(itemThumbnailAsset);
            newItemThumbnail.SetActive(true);
            var newItemThumbnailRectTransform = (RectTransform)newItemThumbnail.transform;
            newItemThumbnailRectTransform.SetParent(itemThumbnailContainer, false);
            newItemThumbnailRectTransform.sizeDelta = itemThumbnailContainer.sizeDelta;
            item = newItemThumbnail.GetComponent<ItemElement>();
        }

        private void UpdateView()
        {
            detail.Text = adaptor.ValueObject.Detail;
            date.text = adaptor.ValueObject.Date;
            // Card presents go through the card thumbnail with the SideStory pattern. Every other
            // item type passes the whole Present to the item thumbnail.
            if (adaptor.ValueObject.ItemType == DM.Dbapi.ItemType.Card)
            {
                card.ApplyValueObject(CardThumbnailObject.Generate(adaptor.ValueObject.Card, 
                    CardThumbnailPattern.SideStory));
            }
            else
            {
                item.ApplyItem(adaptor.ValueObject);
            }
            UpdatePresentPrefab();
        }

        /// <summary>
        /// Both thumbnails stay alive for the cell's lifetime. A reused cell must therefore hide
        /// whichever one does not match the current present.
        /// </summary>
        private void UpdatePresentPrefab()
        {
            if (adaptor.ValueObject.ItemType == DM.Dbapi.ItemType.Card)
            {
                cardThumbnailContainer.gameObject.SetActive(true);
                itemThumbnailContainer.gameObject.SetActive(false);
            }
            else
            {
                cardThumbnailContainer.gameObject.SetActive(false);
                itemThumbnailContainer.gameObject.SetActive(true);
            }
        }
    }
}
