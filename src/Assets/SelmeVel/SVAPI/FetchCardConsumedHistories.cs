using Penguin;
using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// 消費したカードの履歴情報を取得する
    /// </summary>
    public class FetchCardConsumedHistories : Rule<FetchCardConsumedHistoriesRequest, FetchCardConsumedHistoriesResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/history/fetchCardConsumed"; } }
    }
}
