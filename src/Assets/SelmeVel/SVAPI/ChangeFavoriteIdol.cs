using Penguin;
using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// 最推しアイドルの設定を行う
    /// </summary>
    public class ChangeFavoriteIdol : Rule<ChangeFavoriteIdolRequest, UserModelResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/idol/changeFavoriteIdol"; } }
    }
}
