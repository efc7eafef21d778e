using System.Collections.Generic;

namespace SelmeVel.Structure
{
    public class LiveEventMarathonRankingReward : IDeserializable
    {
        /// <summary>
        /// RewardRange, BorderRanking and BorderPoint are all ints; ItemList holds several items
        /// and stays null when unsent.
        /// </summary>
        public LiveEventMarathonRankingReward() { }
        ///<summary>
        /// 報酬あたり範囲
        ///</summary>
        public int RewardRange { get; set; }
        ///<summary>
        /// 境界順位
        ///</summary>
        public int BorderRanking { get; set; }
        ///<summary>
        /// 境界ポイント
        ///</summary>
        public int BorderPoint { get; set; }
        ///<summary>
        /// 報酬アイテムリスト
        ///</summary>
        public List<Item> ItemList { get; set; }
    }
}
