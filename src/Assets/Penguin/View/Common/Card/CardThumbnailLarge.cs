/*
 * Shows a large card thumbnail that uses the deck layout and loads the full card art, cropped by
 * the large trim info through the base class shader path. It can show a plain ICardThumbnail with
 * input turned off, or a DeckCard whose click and long-press callbacks receive that DeckCard.
 */
using System;
using Jigbox.Components;
using Penguin.DM;
using Penguin.Extends;
using UnityEngine;

namespace Penguin.View.Common.Card
{
    public class CardThumbnailLarge : CardThumbnailBase
    {
        private DeckCard valueObject;
        private Action<DeckCard> onClick;
        private Action<DeckCard> onLongPress;

        public void ApplyValueObject(ICardThumbnail valueObject)
        {
            button.IsSyncColor = false;
            button.Clickable = false;
            // A null argument still passes through here, producing the blank node before the early
            // return.
            ApplyValueObject(CardThumbnailObject.Generate(valueObject, CardThumbnailPattern.Deck));
            if (valueObject == null)
            {
                return;
            }

            // Requires the data to be a Penguin.DM.CardThumbnail; trim info is set before
            // LoadImage because LoadSuccess reads it.
            imageTrimInfo = (valueObject as Penguin.DM.CardThumbnail).Image.ThumbnailLargeTrimInfo;
            LoadImage(valueObject.Image.CardAssetPath);
        }

        public void ApplyValueObject(DeckCard valueObject, Action<DeckCard> onClick, Action<DeckCard> onLongPress)
        {
            this.valueObject = valueObject;
            this.onClick = onClick;
            this.onLongPress = onLongPress;
            // The DeckCard and callbacks are stored first, so OnClick and OnLongPress report this
            // card.
            ApplyValueObject(CardThumbnailObject.Generate(valueObject.CardThumbnail, CardThumbnailPattern.Deck));
            if (valueObject.CardThumbnail == null)
            {
                return;
            }

            imageTrimInfo = valueObject.CardThumbnail.Image.ThumbnailLargeTrimInfo;
            LoadImage(valueObject.CardThumbnail.Image.CardAssetPath);
        }

        public void SetLevelText(int newLevel)
        {
            level.text = LocaleDM.GetText("common", "ui_View_Common_Card_ContentBoardRequiredItemCell_1", newLevel);
        }

        public void LevelSetActive(bool isActive)
        {
            // The base class also sets level visibility through its scale, so both this active
            // state and that scale must allow the text for it to appear.
            level.gameObject.SetActive(isActive);
        }

        public void RankSetActive(bool isActive)
        {
            rank.SetActive(isActive);
        }

        protected override void OnClick()
        {
            onClick.NullSafeInvoke(valueObject);
        }

        protected override void OnLongPress()
        {
            onLongPress.NullSafeInvoke(valueObject);
        }
    }
}
