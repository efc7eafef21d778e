namespace SelmeVel.Structure
{
    /// <summary>
    /// PrePurchaseリクエスト
    /// </summary>
    public class PrePurchaseRequest : ISerializable
    {
        /// <summary>
        /// 課金起動に必要なペイロードを取得するAPIのリクエスターコンストラクタ
        /// </summary>
        /// <param name="platformProductId">Platform毎に定められたProductID</param>
        public PrePurchaseRequest(string platformProductId)
        {
            // PlatformProductId is the product id defined per platform. The response Payload
            // starts the purchase: source_param on Android and the order id on iOS. Errors 1000
            // and 1001 come back in PrePurchaseExceptionResponse.
            PlatformProductId = platformProductId;
        }
        /// <summary>
        /// PlatformProductId Platform毎に定められたProduct ID
        /// </summary>
        public string PlatformProductId { get; set; }
    }

    /// <summary>
    /// PrePurchaseレスポンス
    /// </summary>
    public class PrePurchaseResponse : IDeserializable
    {
        //PrePurchaseResponse　インスタンス初期化
        public PrePurchaseResponse()
        {
        }
        /// <summary>
        /// 課金起動に必要なペイロード
        /// Android:PurchaseOperation.source_param
        /// iOS:PurchaseOperation.RennoToApiOrderId
        /// </summary>
        public string Payload { get; set; }
    }

    /// <summary>
    /// PrePurchaseExceptionレスポンス定義
    /// </summary>
    public class PrePurchaseExceptionResponse : IDeserializable
    {
        //PrePurchaseExceptionResponse　インスタンス初期化
        public PrePurchaseExceptionResponse()
        {
        }

        /// <summary>
        /// エラー時の値
        /// 0:OK
        /// 1000:Exception: その他 　時
        /// 1001:Exception: SNS-APIとの通信異常時
        /// </summary>
        public int ResultCode { get; set; }

        /// <summary>
        /// Exception時のメッセージ
        /// </summary>
        public string Message { get; set; }
    }
}
