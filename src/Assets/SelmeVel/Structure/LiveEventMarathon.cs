/*
 * Marathon event record: an ID and open, close and limit timestamps, then seven lists covering
 * clear bonuses, lives, missions, story and item point rewards, ranking rewards and ranking users;
 * FetchLiveEventMarathonResponse carries it, and the last two lists reuse the types of the ranking
 * response.
 */
using System.Collections.Generic;
using Penguin.DM.Dbapi;

namespace SelmeVel.Structure
{
    /// <summary>
    /// マラソンイベント実体。
    /// </summary>
    public class LiveEventMarathon : IDeserializable
    {
        public LiveEventMarathon() { }
        /// <summary>
        /// Marathon ID; each clear bonus entry repeats it in its own EventMarathonId field.
        /// </summary>
        public int Id { get; set; }
        /** 開催開始時刻 */
        public long OpenAt { get; set; }
        /** 開催終了時刻 */
        public long CloseAt { get; set; }
        /** 不正判定時刻 */
        public long LimitAt { get; set; }
        /** クリア報酬リスト */
        public List<LiveEventMarathonClearBonus> ClearBonusList { get; set; }
        /** ライブリスト */
        public List<LiveEventMarathonLive> LiveList { get; set; }
        /** ミッションリスト */
        public List<LiveEventMarathonMission> MissionList { get; set; }
        /** ストーリー交換報酬リスト */
        public List<LiveEventMarathonPointRewardStory> PointRewardStoryList { get; set; }
        /** アイテム交換報酬リスト */
        public List<LiveEventMarathonPointRewardItem> PointRewardItemList { get; set; }
        /** ランキング報酬リスト */
        public List<LiveEventMarathonRankingReward> RankingRewardList { get; set; }
        /** ランキングメンバー */
        public List<LiveEventMarathonRankingUser> RankingUserList { get; set; }
    }
}
