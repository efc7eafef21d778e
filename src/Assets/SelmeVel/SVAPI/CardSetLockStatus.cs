using Penguin;
using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// カードのロック状態を変更する
    /// </summary>
    public class CardSetLockStatus : Rule<CardSetLockStatusRequest, UserModelResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/card/setLockStatus"; } }
    }
}
