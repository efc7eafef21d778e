/*
 * Birthday bonus whose only content is the Item granted.
 */
namespace SelmeVel.Structure
{
    public class UserBirthdayBonus : IDeserializable
    {
        public UserBirthdayBonus() { }

        /// <summary>
        /// 獲得アイテム
        /// </summary>
        public Item Item { get; set; }
    }
}
