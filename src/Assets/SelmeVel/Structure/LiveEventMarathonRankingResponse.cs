/*
 * Ranking result holding reward tiers and ranked users, the same two list types LiveEventMarathon
 * carries; note that the class name begins with Fetch.
 */
using System.Collections.Generic;
using Penguin.DM.Dbapi;

namespace SelmeVel.Structure
{
    /// <summary>
    /// GetLiveEventMarathonRankig APIで使用。
    /// </summary>
    public class FetchLiveEventMarathonRankingResponse : IDeserializable
    {
        public FetchLiveEventMarathonRankingResponse() { }
        public List<LiveEventMarathonRankingReward> RankingRewardList { get; set; }
        public List<LiveEventMarathonRankingUser> RankingUserList { get; set; }
    }
}
