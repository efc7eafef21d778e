/*
 * Pairs card thumbnail data with a bit-flag layout that decides which decorations a thumbnail view
 * shows. Each Show property tests one flag. Generate maps a named pattern to a fixed flag
 * combination, and for an unrecognized pattern it logs an error and returns null.
 */
using Penguin.DM;

namespace Penguin.View.Common.Card
{
    public class CardThumbnailObject
    {
        /// <summary>
        /// Covers every flag used here except CompareArrow, so comparison arrows appear only when a
        /// pattern adds them.
        /// </summary>
        private readonly static CardThumbnailLayout DefaultLayout = 
            CardThumbnailLayout.Rarity | CardThumbnailLayout.Attribute | CardThumbnailLayout.Level | CardThumbnailLayout.Rank | CardThumbnailLayout.Lock | CardThumbnailLayout.Deck;

        private CardThumbnailLayout layout;

        public CardThumbnailObject(ICardThumbnail data, CardThumbnailLayout layout)
        {
            this.Data = data;
            this.layout = layout;
        }

        public ICardThumbnail Data { get; private set; }

        public bool ShowRarity
        {
            get
            {
                // True only when the Rarity bit is set in layout, regardless of other bits.
                return (layout & CardThumbnailLayout.Rarity) == CardThumbnailLayout.Rarity;
            }
        }

        public bool ShowAttribute
        {
            get
            {
                return (layout & CardThumbnailLayout.Attribute) == CardThumbnailLayout.Attribute;
            }
        }

        public bool ShowLevel
        {
            get
            {
                return (layout & CardThumbnailLayout.Level) == CardThumbnailLayout.Level;
            }
        }

        public bool ShowRank
        {
            get
            {
                return (layout & CardThumbnailLayout.Rank) == CardThumbnailLayout.Rank;
            }
        }

        public bool ShowLock
        {
            get
            {
                return (layout & CardThumbnailLayout.Lock) == CardThumbnailLayout.Lock;
            }
        }

        public bool ShowDeck
        {
            get
            {
                return (layout & CardThumbnailLayout.Deck) == CardThumbnailLayout.Deck;
            }
        }

        public bool ShowCompareArrow
        {
            get
            {
                return (layout & CardThumbnailLayout.CompareArrow) == CardThumbnailLayout.CompareArrow;
            }
        }

        /// <summary>
        /// よく使われるレイアウトパターンを選択的に使用するときはこちらを使ってください
        /// </summary>
        public static CardThumbnailObject Generate(ICardThumbnail data, CardThumbnailPattern type = CardThumbnailPattern.Default)
        {
            switch (type)
            {
                // デフォルトのレイアウト
                case CardThumbnailPattern.Default:
                    return new CardThumbnailObject(data, DefaultLayout);

                // ロック・デッキ表示なし
                case CardThumbnailPattern.Basic:
                    // Clearing Lock and Deck leaves Rarity, Attribute, Level and Rank, the same
                    // set the Deck pattern lists explicitly.
                    return new CardThumbnailObject(data, DefaultLayout & (~CardThumbnailLayout.Lock & ~CardThumbnailLayout.Deck));

                // デッキ編成用シーンのレイアウト
                case CardThumbnailPattern.Deck:
                    return new CardThumbnailObject(data, CardThumbnailLayout.Rarity | CardThumbnailLayout.Attribute | CardThumbnailLayout.Level | CardThumbnailLayout.Rank);
                case CardThumbnailPattern.ContentBoardSelect:
                    // Shows the rarity frame only.
                    return new CardThumbnailObject(data, CardThumbnailLayout.Rarity);

                // サイドストーリー編成用シーンのレイアウト
                case CardThumbnailPattern.SideStory:
                    // Same flags as the Consume pattern.
                    return new CardThumbnailObject(data, CardThumbnailLayout.Rarity | CardThumbnailLayout.Attribute);
                case CardThumbnailPattern.DeckEdit:
                    // Adds the comparison arrows to the full default set.
                    return new CardThumbnailObject(data, DefaultLayout | CardThumbnailLayout.CompareArrow);
                case CardThumbnailPattern.Consume:
                    return new CardThumbnailObject(data, CardThumbnailLayout.Rarity | CardThumbnailLayout.Attribute);
                default:
                    PeLogger.Error("Unrecgonized CardThumbnailObject Type: " + type.ToString());
                    // Callers receive null here and need to handle it.
                    return null;
            }
        }
    }
}
