/*
 * Builds one card view per deck card from a template object and binds each card to the entry
 * point. It then offers completers that run a per-card animation on every card and finish only
 * once all cards have reported back. BindEntryPoint must run before any Play method, because those
 * methods read deckCards. The max-level reward completer opens one reward dialog per reward and
 * finishes after the last dialog's callback.
 */
using System;
using Penguin.DM;
using Penguin.AsyncRunner;
using Penguin.View.Common.Dialog;

namespace Penguin.View.LiveResult
{
    public class Deck : ViewBase
    {
        [UnityEngine.SerializeField]
        private UnityEngine.GameObject cardBase;

        [UnityEngine.SerializeField]
        private UnityEngine.Transform cardContainer;

        private Card[] deckCards;

        public void BindEntryPoint(EntryPoint e)
        {
            this.deckCards = new Card[LiveResultDM.GetDeckInfo().Cards.Length];
            for (int i = 0; i < this.deckCards.Length; ++i)
            {
                // Each clone is made active and parented with worldPositionStays false, so it
                // takes the container's local layout instead of keeping its world placement.
                var cardObj = UnityEngine.Object.Instantiate(this.cardBase) as UnityEngine.GameObject;
                cardObj.SetActive(true);
                cardObj.transform.SetParent(this.cardContainer, false);
                this.deckCards[i] = cardObj.GetComponent<Card>();
                this.deckCards[i].BindEntryPoint(e);
                LiveResultDM.LiveResultDeckInfo deck = LiveResultDM.GetDeckInfo();
                this.deckCards[i].SetCard(deck.Cards[i]);
            }
        }

        public ICompleter PlayExpIncrementAnimation()
        {
            return new Completer(complete =>
            {
                // All callbacks share this counter, and complete fires only when it reaches the
                // card count. For example, with 5 cards the fifth callback completes. With zero
                // cards no callback runs, so complete is not called.
                int animationEndCount = 0;
                for (int i = 0; i < this.deckCards.Length; ++i)
                {
                    this.deckCards[i].ShowExpResult(() =>
                    {
                        ++animationEndCount;
                        if (animationEndCount == this.deckCards.Length)
                        {
                            complete();
                        }
                    });
                }
            });
        }

        public ICompleter PlayMaxLevelRewardAnimation()
        {
            return new Completer(complete =>
            {
                var rewards = LiveResultDM.GetUniqueCardMaxLevelRewards();
                // With no rewards, the completer finishes at once so the caller's sequence moves
                // on.
                if (rewards == null || rewards.Count == 0)
                {
                    complete.NullSafeInvoke();
                    return;
                }

                // dialog表示するたびcompleteを呼ばない
                int finishCount = rewards.Count;
                // finishCount counts down once per dialog callback. For example, 3 rewards
                // complete on the third callback, whatever order the dialogs close in.
                foreach (RewardEffectDM.RewardEffectInfo reward in rewards)
                {
                    RewardDialog.SuspendOrOpen(reward, () =>
                    {
                        if (--finishCount == 0)
                            complete.NullSafeInvoke();
                    });
                }
            });
        }

        public ICompleter PlayShowLoveResultAnimation()
        {
            return new Completer(complete =>
            {
                // Same counting pattern as the experience animation, applied to the love result
                // display of each card.
                int animationEndCount = 0;
                foreach (var card in this.deckCards)
                {
                    card.ShowLoveResult(() =>
                    {
                        ++animationEndCount;
                        if (animationEndCount == this.deckCards.Length)
                        {
                            complete();
                        }
                    });
                }
            });
        }
    }
}
