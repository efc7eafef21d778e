using Penguin;
using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// カードのレア度UPを行う。
    /// </summary>
    public class CardGradeupCard : Rule<CardGradeupCardRequest, UserModelResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/card/gradeupCard"; } }
    }
}
