using Penguin;
using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// メインデッキの情報を保存する
    /// </summary>
    public class SaveMainDeck : Rule<SaveMainDeckRequest, UserModelResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/deck/saveMainDeck"; } }
    }
}
