/*
 * Payment settings of a gacha group: a PayType enum and a nullable PayId whose meaning depends on
 * that type.
 */
using Penguin.DM.Dbapi;

namespace SelmeVel.Structure
{
    public class GachaPay : IDeserializable
    {
        public GachaPay() { }
        /// <summary>
        /// 支払い区分
        /// </summary>
        public PayType PayType { get; set; }
        /// <summary>
        /// （支払い区分がSNSコイン以外なら無効）
        /// </summary>
		public int? PayId { get; set; }
    }
}
