using Penguin;
using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// コンテンツを解禁する
    /// </summary>
    public class UnlockContent : Rule<UnlockContentRequest, UserModelResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/content/unlock"; } }
    }
}
