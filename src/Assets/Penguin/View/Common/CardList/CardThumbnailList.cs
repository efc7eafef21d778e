/*
 * Wraps a tile list of card thumbnails and tracks which thumbnails the user has selected, in the
 * order they were picked. A Bind method hands the adaptors to the tile view and starts an empty
 * selection; toggling marks or unmarks a card and renumbers the whole selection from 1. The
 * selection is read back as card IDs or user card IDs, and Unbind clears the marks and drops both
 * lists. Any selection method needs a prior Bind, since the selection list is created there.
 */
using System.Collections.Generic;
using System.Linq;
using Penguin.DM;
using Penguin.View.Common.Scroll;
using UnityEngine;

namespace Penguin.View.Common.CardList
{
    public class CardThumbnailList : ViewBase
    {
        [SerializeField] private PenguinTileList tileView;
        
        public GameObject CellPrefab
        {
            get => tileView.CellPrefab;
            set => tileView.CellPrefab = value;
        }
        
        private IList<CellAdaptor<ICardThumbnail>> cardThumbnails;
        /// <summary>
        /// Order matters: a card's position here is the number shown on its selected mark.
        /// </summary>
        private List<SelectableAdaptor<ICardThumbnail>> selectedCards;

        public int GetSelectedCardCount()
        {
            return selectedCards.Count;
        }

        public IList<int> GetSelectedCardIds()
        {
            var list = new List<int>();
            for (var i = 0; i < selectedCards.Count; i++)
            {
                list.Add(selectedCards[i].ValueObject.CardId);
            }

            return list;
        }

        public IList<int> GetSelectedUserCardIds()
        {
            var list = new List<int>();
            for (var i = 0; i < selectedCards.Count; i++)
            {
                // Each selected value must be a CardThumbnail, since the cast fails for any other
                // ICardThumbnail.
                list.Add(((CardThumbnail) selectedCards[i].ValueObject).UserCardId);
            }

            return list;
        }
    
        /// <summary>
        /// index is not used; the card is found by reference in the selection.
        /// </summary>
        public void ToggleSelectedCard(int index, SelectableAdaptor<ICardThumbnail> card)
        {
            if (selectedCards.Contains(card))
            {
                card.SetSelectedMark(false);
                selectedCards.Remove(card);
            }
            else
            {
                card.SetSelectedMark(true);
                selectedCards.Add(card);
            }

            // Renumbers after every change so numbers stay in sequence: with A, B and C selected,
            // removing B leaves A as 1 and C as 2.
            for (var i = 0; i < selectedCards.Count; i++)
            {
                selectedCards[i].SetSelectedOrder(i + 1);
            }
        }

        public void ClearSelectedCard()
        {
            for (var i = 0; i < selectedCards.Count; i++)
            {
                selectedCards[i].SetSelectedMark(false);
            }

            selectedCards.Clear();
        }

        public void BindCardThumbnails(IList<CellAdaptor<ICardThumbnail>> cardThumbnails)
        {
            this.cardThumbnails = cardThumbnails;
            // A new bind always starts with an empty selection; the old list is replaced, not
            // cleared, so marks on the old adaptors stay as they were.
            selectedCards = new List<SelectableAdaptor<ICardThumbnail>>();
            tileView.BindAdaptors(cardThumbnails);
        }

        public void BindCardThumbnails(IList<SelectableAdaptor<ICardThumbnail>> cardThumbnails)
        {
            this.cardThumbnails = cardThumbnails.Cast<CellAdaptor<ICardThumbnail>>().ToList();
            selectedCards = new List<SelectableAdaptor<ICardThumbnail>>();
            // Selectable adaptors are passed to the tile view as plain cell adaptors.
            tileView.BindAdaptors(cardThumbnails.Cast<CellAdaptor<ICardThumbnail>>().ToList());
        }
        
        public void Unbind()
        {
            // Marks are cleared before the lists are dropped, because after that the selected
            // adaptors can no longer be reached.
            ClearSelectedCard();
            cardThumbnails = null;
            selectedCards = null;
        }
    }
}
