/*
 * One reward entry, pairing an Item with a reward-type enum from the imported Dbapi namespace.
 */
using Penguin.DM.Dbapi;

namespace SelmeVel.Structure
{
    /// <summary>
    /// クリアリワード
    /// </summary>
    public class ClearReward : IDeserializable
    {
        public ClearReward() { }
        public Item Item { get; set; }
        public LiveClearRewardType RewardType { get; set; }
    }
}
