using System.Collections.Generic;

namespace SelmeVel.Structure
{
    ///<summary>
    /// カード経験値アイテムリクエスト
    ///</summary>
    public class CardExpItem : ISerializable
    {
        ///<summary>
        /// card_exp_item　カード経験値アイテム　インスタンス初期化
        ///</summary>
        /// <param name="id">id</param>
        /// <param name="amount">amount</param>
        public CardExpItem(int id, int amount)
        {
            // Pairs an item id with an amount. Unlike the request's own properties, both stay
            // publicly settable.
            this.Id = id;
            this.Amount = amount;
        }

        /// <summary>
        /// id
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// amount
        /// </summary>
        public int Amount { get; set; }
    }

    /// <summary>
    /// カードレベルアップリクエスト
    /// </summary>
    public class CardLevelUpCardRequest : ISerializable
    {
        /// <summary>
        /// カードレベルアップリクエスト　インスタンス初期化
        /// </summary>
        /// <param name="baseUserCardId">base_user_card_id</param>
        /// <param name="consumedUserCardIds">consumed_user_card_ids</param>
        /// <param name="consumedCardExpItems">consumed_card_exp_items</param>
        public CardLevelUpCardRequest(int baseUserCardId, List<int> consumedUserCardIds, List<CardExpItem> consumedCardExpItems)
        {
            // Both lists are kept by reference, not copied, so edits the caller makes to them
            // afterwards show up in this request.
            this.BaseUserCardId = baseUserCardId;
            this.ConsumedUserCardIds = consumedUserCardIds;
            this.ConsumedCardExpItems = consumedCardExpItems;
        }

        /// <summary>
        /// base_user_card_id
        /// </summary>
        public int BaseUserCardId { get; private set; }

        /// <summary>
        /// consumed_user_card_ids
        /// </summary>
        public List<int> ConsumedUserCardIds { get; private set; }

        /// <summary>
        /// consumed_card_exp_items
        /// </summary>
        public List<CardExpItem> ConsumedCardExpItems { get; private set; }
    }
}
