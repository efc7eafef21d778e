using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// お知らせを取得する。
    /// </summary>
    public class FetchNotice : Rule<FetchNoticeRequest, FetchNoticeResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/notice/fetchNotice"; } }
    }
}
