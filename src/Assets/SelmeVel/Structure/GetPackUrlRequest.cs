using System.Collections.Generic;

namespace SelmeVel.Structure
{
    /// <summary>
    /// DownloadKey取得リクエスト
    /// </summary>
    public class GetPackUrlRequest : ISerializable
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="packNames">パック名前の一覧</param>
        public GetPackUrlRequest(List<string> packNames)
        {
            // PackNames is kept by reference. The response UrlList holds the downloadable paths
            // for the requested packs.
            PackNames = packNames;
        }

        /// <summary>
        /// パック名前の一覧
        /// </summary>
        public List<string> PackNames { get; private set; }
    }

    /// <summary>
    /// DownloadKey取得レスポンス
    /// </summary>
    public class GetPackUrlResponse : IDeserializable
    {
        //GetPackUrlResponse インスタンス初期化
        public GetPackUrlResponse() { }
        /// <summary>
        /// DL可能path一覧
        /// </summary>
        public List<string> UrlList { get; set; }
    }
}
