using Penguin;
using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// カードのレベルUPを行う。
    /// </summary>
    public class CardLevelUpCard : Rule<CardLevelUpCardRequest, UserModelResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/card/levelUpCard"; } }
    }
}
