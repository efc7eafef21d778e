using System.Collections.Generic;

namespace Penguin.DM
{
    /// <summary>
    /// アイテムの種類と ID の組 (値が等しければ等しい: GroupBy のキーに使う)
    /// </summary>
    public class ItemKeyTuple<TItemType, TItemId>
    {
        public ItemKeyTuple(TItemType itemType, TItemId itemId)
        {
            ItemType = itemType;
            ItemId = itemId;
        }

        public TItemType ItemType { get; private set; }
        public TItemId ItemId { get; private set; }

        public override bool Equals(object obj)
        {
            var other = obj as ItemKeyTuple<TItemType, TItemId>;
            return other != null
                && EqualityComparer<TItemType>.Default.Equals(ItemType, other.ItemType)
                && EqualityComparer<TItemId>.Default.Equals(ItemId, other.ItemId);
        }

        public override int GetHashCode()
        {
            return EqualityComparer<TItemType>.Default.GetHashCode(ItemType) * 31 + EqualityComparer<TItemId>.Default.GetHashCode(ItemId);
        }
    }
}
