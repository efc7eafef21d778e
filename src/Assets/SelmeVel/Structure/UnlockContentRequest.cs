namespace SelmeVel.Structure
{
    /// <summary>
    /// コンテンツ解放リクエスト
    /// </summary>
    public class UnlockContentRequest : ISerializable
    {
        /// <summary>
        /// コンテンツ開放リクエスト　インスタンス初期化
        /// </summary>
        /// <param name="cardId">card_id</param>
        /// <param name="stage">stage</param>
        /// <param name="usesItems">アイテムの使用の有無</param>
        public UnlockContentRequest(int cardId, int stage, bool usesItems)
        {
            // Stage is a plain int with no range check here. UsesItems says whether items are used
            // for this unlock.
            this.CardId = cardId;
            this.Stage = stage;
            this.UsesItems = usesItems;
        }

        /// <summary>
        /// card_id
        /// </summary>
        public int CardId { get; private set; }

        /// <summary>
        /// stage
        /// </summary>
        public int Stage { get; private set; }

        /// <summary>
        /// アイテムの使用の有無
        /// </summary>
        public bool UsesItems { get; private set; }
    }
}
