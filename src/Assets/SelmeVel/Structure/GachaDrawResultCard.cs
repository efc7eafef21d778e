/*
 * One drawn card: its card ID and a flag that tells whether the draw overflowed for that card.
 */
namespace SelmeVel.Structure
{
    public class GachaDrawResultCard : IDeserializable
    {
        public GachaDrawResultCard() { }
        /// <summary>
        /// カードID
        /// </summary>
        public int CardId { get; set; }
        /// <summary>
        /// オーバーフローしたかどうか
        /// </summary>
		public bool IsOverflow { get; set; }
    }
}
