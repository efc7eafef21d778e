using System.Collections.Generic;

namespace SelmeVel.Structure
{
    /// <summary>
    /// カードレベルアップキャンペーンレスポンス
    /// </summary>
    public class CardLevelUpCampaignListResponse : IDeserializable
    {
        //CardLevelUpCampaignListResponse インスタンス初期
        public CardLevelUpCampaignListResponse() { }
        /// <summary>
        /// キャンペーン一覧
        /// </summary>
        public List<CardLevelUpCampaign> Campaigns { get; set; }
    }

    /// <summary>
    /// カードレベルアップキャンペーン
    /// </summary>
    public class CardLevelUpCampaign : IDeserializable
    {
        //CardLevelUpCampaign　インスタンス初期化
        public CardLevelUpCampaign() { }

        /// <summary>
        /// キャンペーンID
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// カードレベルアップ経験値倍率
        /// </summary>
        public int CardExpFactor { get; set; }

        /// <summary>
        /// スキルレベルアップ確率倍率
        /// </summary>
        public int SkillLevelUpRateFactor { get; set; }

        /// <summary>
        /// カードレベルアップキャンペーン名
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 開始日時
        /// </summary>
        public long StartAt { get; set; }

        /// <summary>
        /// 終了日時
        /// </summary>
        public long EndAt { get; set; }
    }
}
