using Penguin;
using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// ガチャリストを取得し、UserModelを更新する。
    /// リクエスト引数はログイン中のセッションキーから自動で設定されるので不要。
    /// </summary>
    public class FetchGachaList : EmptyRule<GachaListResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/gacha/fetchGachaList"; } }
    }
}
