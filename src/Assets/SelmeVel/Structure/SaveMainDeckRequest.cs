namespace SelmeVel.Structure
{
    /// <summary>
    /// メインデッキ設定リクエスト
    /// </summary>
    public class SaveMainDeckRequest : ISerializable
    {
        //メインデッキ設定リクエスト　インスタンス初期化
        public SaveMainDeckRequest(int deckId) { DeckId = deckId; }
        /// <summary>
        /// deck_id
        /// </summary>
        public int DeckId { get; set; }
    }
}
