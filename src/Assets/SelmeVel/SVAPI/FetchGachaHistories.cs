using Penguin;
using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// 利用したガチャの履歴情報を取得する
    /// </summary>
    public class FetchGachaHistories : Rule<FetchGachaHistoriesRequest, FetchGachaHistoriesResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/history/fetchGacha"; } }
    }
}
