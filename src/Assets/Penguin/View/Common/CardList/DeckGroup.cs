/*
 * A row of seven large card thumbnails that shows the cards of one deck. OnAwake builds the seven
 * thumbnails from a loaded template, and ApplyCards or UpdateCards then assigns deck.Cards to them
 * in child order. Taps and long presses on a thumbnail are forwarded with this group attached, so
 * a listener can tell which deck row the card came from.
 */
using Penguin.DM;
using Penguin.Loader;
using Penguin.View.Common.Card;
using UnityEngine;

namespace Penguin.View.Common.CardList
{
    public class DeckGroup : ViewBase
    {
        [SerializeField] private Transform cardGroupContainer;
        /// <summary>
        /// The deck last passed to UpdateCards; callbacks can read it from the group they receive.
        /// </summary>
        public Deck Deck { get; private set; }
        
        private System.Action<DeckGroup, DeckCard> onClickCard;
        private System.Action<DeckGroup, DeckCard> onLongPlessCard;

        public void ApplyCards(Deck deck, System.Action<DeckGroup, DeckCard> onClickCard, System.Action<DeckGroup, DeckCard> onLongPlessCard)
        {
            this.onClickCard = onClickCard;
            this.onLongPlessCard = onLongPlessCard;
            UpdateCards(deck);
        }

        public void UpdateCards(Deck deck)
        {
            Deck = deck;
            // Each thumbnail found takes the deck card at the same index, so deck.Cards needs at
            // least as many entries as there are thumbnails.
            var cards = cardGroupContainer.GetComponentsInChildren<CardThumbnailLarge>();
            for (int i = 0; i < cards.Length; i++)
            {
                cards[i].ApplyValueObject(deck.Cards[i], OnClickCardHandler, OnLongPlessCardHandler);
            }
        }

        protected override void OnAwake()
        {
            var template = AssetLoader.Load<GameObject>(AssetPath.CardThumbnailLargePath);
            // Seven slots are built, which sets how many deck cards UpdateCards will read.
            for (int i = 0; i < 7; i++)
            {
                var obj = Instantiate(template);
                obj.transform.SetParent(cardGroupContainer, false);
            }
        }

        /// <summary>
        /// Adds this group to the card so listeners know which deck the tap belongs to.
        /// </summary>
        private void OnClickCardHandler(DeckCard card)
        {
            onClickCard?.Invoke(this, card);
        }
        
        private void OnLongPlessCardHandler(DeckCard card)
        {
            onLongPlessCard?.Invoke(this, card);
        }
    }
}
