using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// チュートリアルを次の段階へ進める。
    /// </summary>
    public class TutorialNextStep : EmptyRule<TutorialNextStepResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/tutorial/nextStep"; } }
    }
}
