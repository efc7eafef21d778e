namespace Penguin.DM
{
    /// <summary>
    /// デッキのカード入れ替えの前後
    /// </summary>
    public class CardSwapPreview
    {
        public CardSwapPreview(DeckCard selectedDeckCard, CardThumbnail replaceCard)
        {
            Before = selectedDeckCard.CardThumbnail == null ? null : new CardSwapInfo(selectedDeckCard.CardThumbnail);
            After = new CardSwapInfo(replaceCard);
        }

        public CardSwapInfo Before { get; private set; }
        public CardSwapInfo After { get; private set; }
    }
}
