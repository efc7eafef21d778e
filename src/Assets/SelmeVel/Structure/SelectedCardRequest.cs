/*
 * Request payload pairing an idol ID with a card ID, set in that order by the constructor.
 */
namespace SelmeVel.Structure
{
    /// <summary>
    /// アイドルのカードサムネイルをタップした時に送信するリクエスト
    /// </summary>
    public class SelectedCardRequest : ISerializable
    {
        public SelectedCardRequest(int idolId, int cardId)
        {
            IdolId = idolId;
            CardId = cardId;
        }
        public int IdolId { get; set; }
        public int CardId { get; set; }
    }
}
