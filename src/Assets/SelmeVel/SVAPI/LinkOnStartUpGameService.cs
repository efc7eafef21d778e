using Penguin;
using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// ゲームブート時に、プラットフォームアカウントとゲームサービスの紐付け処理を行います。
    /// </summary>
    public class LinkOnStartUpGameService : Rule<LinkGameServiceRequest, LinkGameServiceResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/account/linkOnStartUpGameService"; } }
    }
}
