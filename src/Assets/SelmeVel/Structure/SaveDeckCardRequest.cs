/*
 * Carries a deck-slot change to the server. The deck id and slot index are required, while the
 * user card id and a second slot index to swap with are nullable, so either can be left unset.
 */
namespace SelmeVel.Structure
{
    /// <summary>
    /// デッキカード情報保存リクエスト
    /// </summary>
    public class SaveDeckCardRequest : ISerializable
    {
        // インスタンス初期化
        public SaveDeckCardRequest(int deckId, int cardIndexId, int? userCardId, int? swapCardIndexId)
        {
            // All four values are stored as passed; public setters allow edits afterwards.
            DeckId = deckId;
            CardIndexId = cardIndexId;
            UserCardId = userCardId;
            SwapCardIndexId = swapCardIndexId;
        }
        /// <summary>
        /// deck_id
        /// </summary>
        public int DeckId { get; set; }
        /// <summary>
        /// card_index_id
        /// </summary>
        public int CardIndexId { get; set; }
        /// <summary>
        /// user_card_id
        /// </summary>
        public int? UserCardId { get; set; }
        /// <summary>
        /// swap_card_index_id
        /// </summary>
        public int? SwapCardIndexId { get; set; }
    }
}
