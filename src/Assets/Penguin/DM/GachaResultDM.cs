/*
 * Supplies the gacha result screen's background path and its localized overflow title and message,
 * and GachaResultCard, which records one drawn card with its master rarity, image and new, special
 * and overflow flags; GachaAnimationDM builds its animation cards from these records.
 */
using SelmeVel.Structure;
using Penguin.DM.Dbapi;

namespace Penguin.DM
{
    /// <summary>
    /// ガチャ結果画面用の DM.
    /// </summary>
    public static class GachaResultDM
    {
        /* ========================================
         *   METHOD
         * ======================================== */

        public static string GetBackgroundImageAssetPath()
        {
            return "Textures/Background/UI/ui_bg_0001_12";
        }

        public static string GetGachaResultCardOverflowTitle()
        {
            // Both overflow texts come from the "gacha" locale category.
            return LocaleDM.GetText("gacha", "ui_View_Gacha_GachaResult_1");
        }

        public static string GetGachaResultCardOverflowMessage()
        {
            return LocaleDM.GetText("gacha", "m_gacha_send_card_to_present_box");
        }

        /* ========================================
         *   INNER CLASS
         * ======================================== */

        public class GachaResultCard
        {
            /// <summary>
            /// isNew and isSpecial come from the caller while IsOverflow comes from the draw
            /// result; IsSpecial is what stops GachaAnimationCard from rolling a rarity break.
            /// </summary>
            public GachaResultCard(GachaDrawResultCard resultCard, bool isNew, bool isSpecial)
            {
                CardId = resultCard.CardId;
                // Rarity is read from CardMaster rather than the draw result, so it follows the
                // master data for CardId.
                var cardMaster = CardMaster.Get(CardId);
                Rarity = cardMaster.Rarity;
                Image = new CardImage(CardId, CardImageStep.Step1);
                IsNew = isNew;
                IsSpecial = isSpecial;
                IsOverflow = resultCard.IsOverflow;
            }

            public int CardId { get; private set; }

            public CardRarity Rarity { get; private set; }

            public CardImage Image { get; private set; }

            public bool IsNew { get; private set; }

            public bool IsSpecial { get; private set; }

            public bool IsOverflow { get; private set; }
        }
    }
}
