/*
 * Builds the warnings shown before cards are consumed. The "lost" warning is always present, and
 * rarity and grade warnings are added only when some selected card meets their threshold.
 */
using System.Collections.Generic;
using System.Linq;
using SelmeVel.Structure;
using Penguin.DM.Dbapi;
using Penguin.DM.SelmeVelDM;

namespace Penguin.DM
{
    public static class CardConsumeDialogDM
    {
        public static string[] GetCardConsumeWarnings(IEnumerable<CardThumbnail> cards)
        {
            var warningList = new List<string> { LocaleDM.GetText("card", "card_consume_dialog_warning_lost") };

            // Lazy query, re-evaluated by each Any below. Every UserCardId must exist in
            // UserCardById.
            var userCards = cards.Select(card => UserDM.UserCardById[card.UserCardId]);

            // Compares enum values, so any rarity declared at or after UR triggers the warning.
            int rarity = (int)CardRarity.UR;
            if (userCards.Any(card => (int)CardMaster.Get(card.CardMasterId).Rarity >= rarity))
            {
                warningList.Add(LocaleDM.GetText("card", "card_consume_dialog_warning_rarity"));
            }

            if (userCards.Any(card => card.Grade >= 2))
            {
                warningList.Add(LocaleDM.GetText("card", "card_consume_dialog_warning_stage"));
            }
            
            return warningList.ToArray();
        }
    }
}
