namespace SelmeVel.Structure
{
    /// <summary>
    /// ApplePurchaseリクエスト
    /// </summary>
    public class ApplePurchaseRequest : ISerializable
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="receipt">Base64でエンコードされたApple向けレシートデータ</param>
        /// <param name="transactionId">トランザクションID</param>
        /// <param name="price">価格(単位分)</param>
        /// <param name="formattedPrice">currency_code + price</param>
        public ApplePurchaseRequest(string receipt, string transactionId, string price, string formattedPrice)
        {
            // Values are stored as given, and nothing here checks that the receipt is Base64 or
            // non-empty. Per ApplePurchaseResponse, the server reports an empty receipt as 3080.
            Receipt = receipt;
            // This is the Apple-issued id. ApplePurchaseResponse.SkippedTransactionIds lists ids
            // of this kind that should have been recovered.
            TransactionId = transactionId;
            // Price is a string in minor currency units. FormattedPrice is the currency code
            // followed by the price, e.g. "USD" + "199".
            Price = price;
            FormattedPrice = formattedPrice;
        }
        /// <summary>
        /// receipt Base64でエンコードされたApple向けレシートデータ
        /// </summary>
        public string Receipt { get; private set; }
        /// <summary>
        /// TransactionId Appleが払い出したTransactionID
        /// </summary>
        public string TransactionId { get; private set; }
        /// <summary>
        /// 価格(単位分)
        /// </summary>
        public string Price { get; private set; }
        /// <summary>
        /// FormattedPrice currency_code + priceの国際通貨コード
        /// </summary>
        public string FormattedPrice { get; private set; }
    }

    /// <summary>
    /// ApplePurchaseレスポンス
    /// </summary>
    public class ApplePurchaseResponse : IDeserializable
    {
        //ApplePurchaseResponse　インスタンス初期化
        public ApplePurchaseResponse()
        {
        }

        /// <summary>
        /// エラー時の値
        /// 0:OK
        /// 3000:Not found error: ユーザ情報が見つからないなどの時
        /// 3010:DeveloperPayloadエラー: Developerpayloadが不正な場合
        /// 3080:Unable to verify receipt: Apple向けレシートが空, 上記以外にもAppleの仕様のエラー
        /// 3081:Are not need receipt sevice user: SNS上ではすでに処理済みで、今回のレシートには対応しない
        /// 1000:Exception: その他 　時
        /// 1001:Exception: SNS-APIとの通信異常時
        /// </summary>
        public int ResultCode { get; set; }

        /// <summary>
        /// 処理結果コードの詳細メッセージ
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// skipped_transaction_ids リカバリすべきだったApple側トランザクションID一覧
        /// </summary>
        public System.Collections.Generic.List<string> SkippedTransactionIds { get; set; }

        /// <summary>
        /// ユーザーモデル
        /// </summary>
        public UserModel UserModel { get; set; }
    }

    /// <summary>
    /// ApplePurchaseExceptionレスポンス定義
    /// </summary>
    public class ApplePurchaseExceptionResponse : IDeserializable
    {
        //ApplePurchaseExceptionResponse　インスタンス初期化
        public ApplePurchaseExceptionResponse()
        {
        }

        /// <summary>
        /// エラー時の値
        /// 0:OK
        /// 3000:Not found error: ユーザ情報が見つからないなどの時
        /// 3010:DeveloperPayloadエラー: Developerpayloadが不正な場合
        /// 3080:Unable to verify receipt: Apple向けレシートが空, 上記以外にもAppleの仕様のエラー
        /// 3081:Are not need receipt sevice user: SNS上ではすでに処理済みで、今回のレシートには対応しない
        /// 1000:Exception: その他 　時
        /// 1001:Exception: SNS-APIとの通信異常時
        /// </summary>
        public int ResultCode { get; set; }

        /// <summary>
        /// 処理結果コードの詳細メッセージ
        /// </summary>
        public string Message { get; set; }
    }
}
