using SelmeVel.Structure;

namespace SelmeVel.SVAPI
{
    /// <summary>
    /// お知らせ一覧を取得する。
    /// </summary>
    public class FetchNoticeListInfo : Rule<FetchNoticeListInfoRequest, FetchNoticeListInfoResponse>
    {
        /// <summary>のAPIパス</summary>
        public override string Path { get { return "/notice/fetchNoticeListInfo"; } }
    }
}
