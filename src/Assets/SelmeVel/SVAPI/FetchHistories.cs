using Penguin;
using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// 履歴情報を取得する
    /// </summary>
    public class FetchHistories : Rule<FetchHistoriesRequest, FetchHistoriesResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/history/fetch"; } }
    }
}
