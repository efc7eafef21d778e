using Penguin;
using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// デッキのカード編成を保存する。
    /// </summary>
    public class SaveDeckCard : Rule<SaveDeckCardRequest, UserModelResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/deck/saveDeckCard"; } }
    }
}
