using Penguin;
using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// ゲームのアクティベーションを行う。
    /// </summary>
    public class ActiveGame : Rule<ActiveGameRequest, ActiveGameResponse, CommonErrorResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/kcaccount/activeGame"; } }
    }
}
