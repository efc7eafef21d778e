/*
 * Birthday bonus entry that ties an idol ID to the Item granted; FetchHomeInfoResponse holds a
 * list of these.
 */
namespace SelmeVel.Structure
{
    public class IdolBirthdayBonus : IDeserializable
    {
        public IdolBirthdayBonus() { }

        /// <summary>
        /// アイドルID
        /// </summary>
        public int IdolId { get; set; }
        /// <summary>
        /// 獲得アイテム
        /// </summary>
        public Item Item { get; set; }
    }
}
