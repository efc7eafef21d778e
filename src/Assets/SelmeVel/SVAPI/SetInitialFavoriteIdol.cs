using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// 最初の推しアイドルを設定する。
    /// </summary>
    public class SetInitialFavoriteIdol : Rule<SetInitialFavoriteIdolRequest, UserModelResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/tutorial/setInitialFavoriteIdol"; } }
    }
}
