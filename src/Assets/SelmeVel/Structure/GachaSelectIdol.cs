/*
 * One idol choice for a gacha, giving the idol ID and a flag saying whether that choice is active.
 */
namespace SelmeVel.Structure
{
    public class GachaSelectIdol : IDeserializable
    {
        public GachaSelectIdol() { }
        /// <summary>
        /// アイドルID
        /// </summary>
        public int IdolId { get; set; }
        /// <summary>
        /// 有効/無効
        /// </summary>
		public bool IsActive { get; set; }
    }
}
