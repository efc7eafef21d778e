/*
 * Builds a card thumbnail from an already known card id, level, image step and grade. Rarity and
 * live attribute are read once from the card master, and every property stays fixed after
 * construction.
 */
using Penguin.DM.Dbapi;

namespace Penguin.DM {
    /// <summary>
    /// 軽量カードサムネイル
    /// </summary>
    public class CardThumbnailLite : ICardThumbnail, ICard {
        public CardThumbnailLite(int cardId, int cardLevel, CardImageStep cardImageStep, int grade) {
            this.CardId = cardId;
            this.Level = cardLevel;
            this.Image = new CardImage(cardId, cardImageStep);
            var cardMaster = CardMaster.Get(this.CardId);
            this.Rarity = cardMaster.Rarity;
            this.Attribute = cardMaster.LiveAttribute;
            // Normal rarity cards never count as max grade, so the rarity settings master is only
            // consulted for other rarities.
            if (this.Rarity == CardRarity.Normal) {
                this.IsMaxGrade = false;
            } else {
                this.IsMaxGrade = (grade == CardRaritySettingMaster.Get(this.Rarity).MaxGrade);
            }
            // Grade is stored one lower than the grade passed in, so a grade of 3 becomes 2.
            // IsMaxGrade above compares the unadjusted value.
            this.Grade = grade - 1;
        }

        public int CardId { get; private set; }

        /// <summary>
        /// 星の数
        /// </summary>
        public CardRarity Rarity { get; private set; }

        /// <summary>
        /// ライブ属性
        /// </summary>
        public LiveAttribute Attribute { get; private set; }

        public int Level { get; private set; }
        public CardImage Image { get; private set; }

        public int Grade { get; private set; }
        public bool IsMaxGrade { get; private set; }
    }
}
