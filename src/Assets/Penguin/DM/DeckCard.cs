namespace Penguin.DM
{
    /// <summary>
    /// デッキの枠とそこに入るカード
    /// </summary>
    public class DeckCard
    {
        public DeckCard(int? userDeckId, int userDeckCardIndexId, CardThumbnail cardThumbnail)
        {
            UserDeckId = userDeckId;
            UserDeckCardIndexId = userDeckCardIndexId;
            CardThumbnail = cardThumbnail;
        }

        public int? UserDeckId { get; private set; }
        public int UserDeckCardIndexId { get; private set; }
        public CardThumbnail CardThumbnail { get; private set; }
    }
}
