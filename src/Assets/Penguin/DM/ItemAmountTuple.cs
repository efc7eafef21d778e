namespace Penguin.DM
{
    /// <summary>
    /// アイテムの種類・ID・個数
    /// </summary>
    public class ItemAmountTuple<TItemType, TItemId, TAmount>
    {
        public ItemAmountTuple(TItemType itemType, TItemId itemId, TAmount amount)
        {
            ItemType = itemType;
            ItemId = itemId;
            Amount = amount;
        }

        public TItemType ItemType { get; private set; }
        public TItemId ItemId { get; private set; }
        public TAmount Amount { get; private set; }
    }
}
