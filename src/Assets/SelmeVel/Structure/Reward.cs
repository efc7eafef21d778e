/*
 * Live clear outcome: the experience gained by the user and the list of ClearReward entries.
 */
using System.Collections.Generic;

namespace SelmeVel.Structure
{
    /// <summary>
    /// ライブクリア結果を反映した後のユーザー情報
    /// </summary>
    public class Reward : IDeserializable
    {
        public Reward() { }
        public int UserGainExp { get; set; }
        public List<ClearReward> ClearRewardList { get; set; }
    }
}
