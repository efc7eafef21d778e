/*
 * Lists the suits tied to one idol's released cards and saves the card an idol is set to wear.
 * GetCardSuitList derives each entry's image step and ownership from the user's unique card
 * record. SaveIdolSuit sends the choice to the server, then refreshes the user model and the
 * favorite-idol card id.
 */
using System.Collections.Generic;
using System.Linq;
using Penguin.DM.Dbapi;
using SelmeVel;
using SelmeVel.SVAPI;
using Penguin.DM.SelmeVelDM;
using SelmeVel.Structure;

namespace Penguin.DM
{
    public static class IdolSuitDM
    {
        public static string HintTitle
        {
            get { return LocaleDM.GetText("idol", "ui_View_Idol_IdolSuit_4"); }
        }

        public static VoiceMotion GetLoginVoiceMotion()
        {
            return Live2DDM.GetIdolSuitLoginVoiceMotion(
                Live2DDM.Mode.Idol, State.Inst.Live2DCardId.Value);
        }

        public static IList<CardSuit> GetCardSuitList(int idolId, FilterSorterQuery query)
        {
            var idolMaster = IdolMaster.Get(idolId);

            // True when any Card filter's first condition is Acquired; only then are unowned suits
            // dropped from the result.
            var hasCardAcquired = query.Filters.Any(q => q.Key == FilterCondType.Card &&
                ((CardFilterCondition)q.Value.First()).Condition == CardFilterCond.Acquired);

            // A card without a user record shows at CardImageStep.Step1 and counts as unowned; a
            // card with a record is owned only when HasSuit is set. Within each rarity, highest
            // first, unowned suits come before owned ones because false sorts before true, and
            // then card id decides.
            var cardSuitCollection = CardMaster.Select(string.Format("WHERE idol_id = ? AND released_at <= {0}", Clock.Timestamp.Value), idolId).Select(
                x => new
                {
                    Card = x,
                    UserCardUnique = UserDM.UserCardUniqueByCardId.ContainsKey(x.Id) ? UserDM.UserCardUniqueByCardId[x.Id] : null
                }).Select(
                x => new CardSuit(new CardImage(x.Card.Id, x.UserCardUnique != null ? x.UserCardUnique.UnlockedCardImageStep : CardImageStep.Step1), x.UserCardUnique != null && x.UserCardUnique.HasSuit,
                                  LocaleDM.GetText("idol", "ui_View_Idol_IdolSuit_3", ItemDM.GetCardItemNameWithoutRarity(idolMaster.Name, x.Card.Name)))).OrderByDescending(x => x.Card.Rarity)
                    .ThenBy(x => x.Owned)
                    .ThenBy(x => x.Card.CardId);

            return hasCardAcquired ? cardSuitCollection.Where(x => x.Owned).ToList() : cardSuitCollection.ToList();
        }

        public static void SaveIdolSuit(int idolId, int cardId, System.Action<Idol> onSuccess)
        {
            // 衣装変更ボイス再生条件判定用に現時点の脱衣時間を保持しておく
            State.Inst.LastTookOffSuitAt = UserDM.UserCardUniqueByCardId[cardId].LastTookOffSuitAt;

            var req = new SelectedCardRequest(idolId, cardId);
            var sender = new SetSelectedCard();

            sender.Send(req, res => {
                UserModelDiffDM.UpdateUserModel(res.UserModel);

                // Only when this idol is the favorite does the stored favorite card id follow the
                // new selection.
                if (UserDM.FavoriteIdol.IdolId == idolId)
                {
                    State.Inst.FavoriteIdolCardId = cardId;
                }

                if (onSuccess!=null)
                {
                    // The Idol passed to onSuccess is built only after UpdateUserModel has applied
                    // the response.
                    onSuccess(new Idol(idolId));
                }
            });
        }

        public class CardSuit
        {
            public CardSuit(CardImage card, bool owned, string hint)
            {
                Card = card;
                Owned = owned;
                Hint = hint;
            }

            public CardImage Card { get; private set; }

            public bool Owned { get; private set; }

            public string Hint { get; private set; }
        }
    }
}
