using System.Collections.Generic;

namespace SelmeVel.Structure
{
    /// <summary>
    /// カード限界突破リクエスト
    /// </summary>
    public class CardGradeupCardRequest : ISerializable
    {
        /// <summary>
        /// カード限界突破リクエスト　インスタンス初期化
        /// </summary>
        /// <param name="baseUserCardId">base_user_card_id</param>
        /// <param name="consumedUserCardIds">consumed_user_card_ids</param>
        public CardGradeupCardRequest(int baseUserCardId, List<int> consumedUserCardIds)
        {
            // The caller's list is kept by reference, not copied, so later edits to that list
            // change ConsumedUserCardIds.
            this.BaseUserCardId = baseUserCardId;
            this.ConsumedUserCardIds = consumedUserCardIds;
        }

        /// <summary>
        /// base_user_card_id
        /// </summary>
        public int BaseUserCardId { get; private set; }

        /// <summary>
        /// consumed_user_card_ids
        /// </summary>
        public List<int> ConsumedUserCardIds { get; private set; }
    }
}
