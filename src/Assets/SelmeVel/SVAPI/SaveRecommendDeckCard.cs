using Penguin;
using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// デッキに対して、推薦デッキの編成を反映させる。
    /// </summary>
    public class SaveRecommendDeckCard : Rule<SaveRecommendDeckCardRequest, UserModelResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/deck/saveRecommendDeckCard"; } }
    }
}
