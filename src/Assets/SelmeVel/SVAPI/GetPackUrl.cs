using SelmeVel.Structure;
using Penguin;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// パックのURLを取得する
    /// </summary>
    public class GetPackUrl : Rule<GetPackUrlRequest, GetPackUrlResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/asset/getPackUrl"; } }
    }
}
