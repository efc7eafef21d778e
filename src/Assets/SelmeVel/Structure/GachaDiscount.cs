using Penguin.DM.Dbapi;

namespace SelmeVel.Structure
{
    /// <summary>
    /// Cost here is a per-draw price after discount, distinct from Gacha.Cost.
    /// </summary>
    public class GachaDiscount : IDeserializable
    {
        public GachaDiscount() { }
        /// <summary>
        /// 割引情報区分
        /// </summary>
        public GachaDiscountType DiscountType { get; set; }
        /// <summary>
        /// 割引後一回単価
        /// </summary>
        public int Cost { get; set; }
        /// <summary>
        /// 有効/無効
        /// </summary>
		public bool IsEnabled { get; set; }
    }
}
