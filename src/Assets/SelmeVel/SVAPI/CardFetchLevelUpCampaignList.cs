using Penguin;
using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// カードレベルアップキャンペーンリストを取得し、UserModelを更新する。
    /// リクエスト引数はログイン中のセッションキーから自動で設定されるので不要。
    /// </summary>
    public class CardFetchLevelUpCampaignList : EmptyRule<CardLevelUpCampaignListResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/card/fetchLevelUpCampaignList"; } }
    }
}
