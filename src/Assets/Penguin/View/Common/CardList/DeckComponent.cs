using System.Collections.Generic;
using Penguin.DM;
using UnityEngine;

namespace Penguin.View.Common.CardList
{
    /// <summary>
    /// デッキを1つずつ<see cref="DeckGroup"/>として並べ、表示中のデッキを切り替える部品です
    /// </summary>
    public class DeckComponent : ViewBase
    {
        [SerializeField] private Transform deckGroupContainer;

        private List<DeckGroup> deckGroups = new List<DeckGroup>();
        private System.Action<int> onChangeDeck;

        /// <summary>デッキ1つ分のプレファブ(<see cref="DeckGroup"/>付き)</summary>
        public GameObject DeckGroupPrefab { get; set; }

        /// <summary>trueの間はユーザーがデッキを切り替えられません</summary>
        public bool DisableScroll { get; set; }

        public int CurrentDeckIndex { get; private set; }

        public void LoadDeck(IList<Deck> decks, System.Action<DeckGroup, DeckCard> onClickCard, System.Action<DeckGroup, DeckCard> onLongPressCard, System.Action<int> onChangeDeck)
        {
            UnloadDeck();
            this.onChangeDeck = onChangeDeck;
            var parent = deckGroupContainer != null ? deckGroupContainer : transform;
            foreach (var deck in decks) {
                var obj = Instantiate(DeckGroupPrefab);
                obj.transform.SetParent(parent, false);
                var group = obj.GetComponent<DeckGroup>();
                group.ApplyCards(deck, onClickCard, onLongPressCard);
                deckGroups.Add(group);
            }
            ShowDeck(0);
        }

        public void UpdateDecks(IList<Deck> decks)
        {
            for (int i = 0; i < deckGroups.Count && i < decks.Count; i++) {
                deckGroups[i].UpdateCards(decks[i]);
            }
        }

        public void MoveToDeck(int index)
        {
            if (index < 0 || index >= deckGroups.Count)
                return;
            ShowDeck(index);
        }

        public void UnloadDeck()
        {
            foreach (var group in deckGroups) {
                if (group != null)
                    Destroy(group.gameObject);
            }
            deckGroups.Clear();
        }

        private void ShowDeck(int index)
        {
            CurrentDeckIndex = index;
            for (int i = 0; i < deckGroups.Count; i++) {
                deckGroups[i].gameObject.SetActive(i == index);
            }
            if (deckGroups.Count > 0 && onChangeDeck != null)
                onChangeDeck(index);
        }
    }
}
