/*
 * Pairs a CardRarity with its rate, which is kept as a string rather than a number, so any
 * arithmetic on it needs parsing first.
 */
using Penguin.DM.Dbapi;

namespace SelmeVel.Structure
{
    public class GachaRarity : IDeserializable
    {
        public GachaRarity() { }
        /// <summary>
        /// カードレアリティ
        /// </summary>
        public CardRarity Rarity { get; set; }
        /// <summary>
        /// レート
        /// </summary>
        public string Rate { get; set; }
    }
}
