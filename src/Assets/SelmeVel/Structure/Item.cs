/*
 * Generic item record: an ItemType enum, a nullable ItemId and Grade, and a non-nullable Amount;
 * many reward types in these files reuse it.
 */
using Penguin.DM.Dbapi;

namespace SelmeVel.Structure
{
    public class Item : IDeserializable
    {
        public Item() { }
        /** アイテム種別 */
        public ItemType ItemType { get; set; }
        /** アイテムID */
        public int? ItemId { get; set; }
        /** グレード */
        public int? Grade { get; set; }
        /** 数量 */
        public int Amount { get; set; }
    }
}
