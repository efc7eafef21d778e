using Penguin;
using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// カード画像の段階を設定する
    /// </summary>
    public class CardSetCardImageStep : Rule<CardSetCardImageStepRequest, UserModelResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/card/setCardImageStep"; } }
    }
}
