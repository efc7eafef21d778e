using Penguin;
using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// デッキの名前を変更する
    /// </summary>
    public class SaveDeckName : Rule<SaveDeckNameRequest, UserModelResponse, UserRecoverableExceptionResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/deck/saveDeckName"; } }
    }
}
