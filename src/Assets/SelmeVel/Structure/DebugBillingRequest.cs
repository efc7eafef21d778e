using Penguin.DM.Dbapi;

namespace SelmeVel.Structure
{
    /// <summary>
    /// Takes a platform and a platform product master id. Only PlatformProductMasterId has a public
    /// setter, so it can change after construction.
    /// </summary>
    public class DebugBillingRequest : ISerializable
    {
        /// <summary>
        /// DebugBillingリクエスト
        /// </summary>
        /// <param name="platform">プラットフォーム</param>
        /// <param name="platformProductMasterId">プラットフォーム商品マスターID</param>
        public DebugBillingRequest(Platform platform, int platformProductMasterId)
        {
            Platform = platform;
            PlatformProductMasterId = platformProductMasterId;
        }

        /// <summary>
        /// プラットフォーム
        /// </summary>
        public Platform Platform { get; private set; }

        /// <summary>
        /// プラットフォーム商品マスターID
        /// </summary>
        public int PlatformProductMasterId { get; set; }
    }

    /// <summary>
    /// ResultCode 0 means OK. 2400 means the server refuses a duplicate request, so a resend of the
    /// same request comes back as 2400.
    /// </summary>
    public class DebugBillingExceptionResponse : IDeserializable
    {
        //DebugBillingExceptionResponse　インスタンス初期化
        public DebugBillingExceptionResponse()
        {
        }

        /// <summary>
        /// DebugBillingExceptionレスポンス定義
        /// エラー時の値
        /// 0：OK
        /// 2100：Exception: その他
        /// 2200：Exception: 想定外の値が来たとき
        /// 2301：Exception: ItemMasterのレコードが無い時
        /// 2302：Exception: ユーザーのレコードが無い時
        /// 2400：Exception:重複リクエストは受けいれません”
        /// </summary>
        public int ResultCode { get; set; }

        /// <summary>
        /// Exception時のメッセージ
        /// </summary>
        public string Message { get; set; }
    }
}
