using System.Collections.Generic;
using Penguin.DM.Dbapi;

namespace SelmeVel.Structure
{
    /*
     * お知らせ系情報取得API用データクラス一格納しているファイルです。
     * お知らせの通信に使用するリクエストとレスポンスのクラスを格納しています。
     * 情報取得APIは大きくNoticeプラットフォームを取得するものとNoticeList情報を取得するものの2つAPIがあります。
     * 各が返すデータに対応したリクエスト、レスポンスのクラスを格納しています。
     * またそれらのクラスが使用しているお知らせプラットフォーム情報を格納するクラスを格納しています。
     * 
     * クラス一覧
     * NoticeItem               お知らせプラットフォーム情報を格納するクラス
     * FetchNoticeRequest       お知らせプラットフォーム情報リクエスト
     * FetchNoticeResponse      お知らせプラットフォーム情報レスポンス
     * FetchNoticeListInfoRequest   お知らせList情報リクエスト
     * FetchNoticeListInfoResponse  お知らせList情報レスポンス
     */

    /// <summary> お知らせプラットフォーム </summary>
    public class NoticeItem : IDeserializable
    {
        /// <summary> お知らせID </summary>
        public int NoticeId { get; set; }

        /// <summary> タイトル </summary>
        public string Title { get; set; }

        /// <summary> サマリー </summary>
        public string Summary { get; set; }

        /// <summary> 書式付き本文 </summary>
        public string Detail { get; set; }

        /// <summary> 公開日時 </summary>
        public long PublishedAt { get; set; }

        /// <summary> 外部リンクURL </summary>
        public string LinkUrl { get; set; }

        /// <summary> 新着フラグ </summary>
        public bool IsNewArrivals { get; set; }

        /// <summary> 遷移先画面種別 </summary>
        public NoticeDestination? Destination { get; set; }

        /// <summary> 遷移先画面がカード,ライブ,ガチャの場合、該当するID  </summary>
        public int? DestinationId { get; set; }

        /// <summary> 一覧用バナー画像URL がnullの場合Detail用に合わせて画像をあてる</summary>
        public string NoticeListBannerPath { get; set; }

        /// <summary> 詳細用バナー画像URL </summary>
        public string NoticeDetailBannerPath { get; set; }

    }

    /// <summary> お知らせプラットフォーム情報リクエストを格納するクラス </summary>
    public class FetchNoticeRequest : ISerializable
    {   /// <summary>
        /// constructor
        /// </summary>
        /// <param name="noticeId">取得したいお知らせのID</param>
        public FetchNoticeRequest(int noticeId)
        {
            // The setter is private, so one request always targets the single notice given here.
            NoticeId = noticeId;
        }

        /// <summary> 取得したいお知らせのID </summary>
        public int NoticeId { get; private set; }
    }
    /// <summary> お知らせプラットフォーム取得時のデータを格納するクラス </summary>
    public class FetchNoticeResponse : IDeserializable
    {
        /// <summary>  お知らせプラットフォーム</summary>
        public NoticeItem Notice { get; set; }
    }

    /// <summary> お知らせListリクエスト </summary>
    public class FetchNoticeListInfoRequest : ISerializable
    {
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="platform">プラットフォーム</param>
        /// <param name="category">取得したいお知らせのカテゴリ</param>
        /// <param name="page">ページ番号</param>
        /// <param name="fetchedAt">取得日時</param>
        public FetchNoticeListInfoRequest(Platform platform, NoticeCategory category, int page, long? fetchedAt, long? preFetchedAt)
        {
            // Assignment order differs from parameter order, which has no effect. Each property
            // takes the parameter of the same name.
            Category = category;
            // The page number is passed through unchecked. FetchNoticeListInfoResponse reports
            // CurrentPage and PageCount for the valid range.
            Page = page;
            Platform = platform;
            // Both timestamps are nullable and stored as given, so a null stays null. The response
            // returns FetchedAt as a non-nullable long and PreFetchedAt as nullable, in the same
            // units as these fields.
            FetchedAt = fetchedAt;
            PreFetchedAt = preFetchedAt;
        }

        /// <summary> 取得したいお知らせのカテゴリ </summary>
        public NoticeCategory Category { get; private set; }

        /// <summary> ページ番号 </summary>
        public int Page { get; private set; }

        /// <summary> プラットフォーム </summary>
        public Platform Platform { get; private set; }

        /// <summary> 取得日時 </summary>
        public long? FetchedAt { get; private set; }

        /// <summary> 第２上限のお知らせを取得したか </summary>
        public long? PreFetchedAt { get; private set; }
    }

    /// <summary> お知らせListを取得時のデータを格納するクラス </summary>
    public class FetchNoticeListInfoResponse : IDeserializable
    {
        /// <summary> お知らせList </summary>
        public List<NoticeItem> Notices { get; set; }

        /// <summary> 現在のページ番号 </summary>
        public int CurrentPage { get; set; }

        /// <summary> 最大ページ番号 </summary>
        public int PageCount { get; set; }

        /// <summary> カテゴリ毎に新着数 </summary>
        public Dictionary<NoticeCategory, int> NewArrivalsCounts { get; set; }

        /// <summary> 取得日時 </summary>
        public long FetchedAt { get; set; }

        /// <summary> 第２上限のお知らせを取得したか </summary>
        public long? PreFetchedAt { get; set; }
    }
}
