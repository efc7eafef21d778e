using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// 第三者アカウントを連携する。
    /// </summary>
    public class LinkThirdPlatform : Rule<LinkThirdPlatformRequest, LinkThirdPlatformResponse, CommonErrorResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/account/linkThirdPlatform"; } }
    }
}
