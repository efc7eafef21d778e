using Penguin;
using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// ヘルプ情報を取得する
    /// </summary>
    public class GetHelpDetail : Rule<GetHelpDetailRequest, GetHelpDetailResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/help/getDetail"; } }
    }
}
