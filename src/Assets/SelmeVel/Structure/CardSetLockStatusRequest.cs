namespace SelmeVel.Structure
{
    /// <summary>
    /// ロック状態設定リクエスト
    /// </summary>
    public class CardSetLockStatusRequest : ISerializable
    {
        /// <summary>
        /// ロック状態設定リクエスト　インスタンス初期化
        /// </summary>
        /// <param name="userCardId">user_card_id</param>
        /// <param name="locked">locked</param>
        public CardSetLockStatusRequest(int userCardId, bool locked)
        {
            // Locked carries the target state, true to lock and false to unlock, rather than a
            // toggle.
            this.UserCardId = userCardId;
            this.Locked = locked;
        }

        /// <summary>
        /// user_card_id
        /// </summary>
        public int UserCardId { get; private set; }

        /// <summary>
        /// locked
        /// </summary>
        public bool Locked { get; private set; }
    }
}
