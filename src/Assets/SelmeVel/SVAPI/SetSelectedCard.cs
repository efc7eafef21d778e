using Penguin;
using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// 選択中のカードを設定する。
    /// </summary>
    public class SetSelectedCard : Rule<SelectedCardRequest, UserModelResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/idol/setSelectedCard"; } }
    }
}
