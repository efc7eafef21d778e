namespace SelmeVel.Structure
{
    /// <summary>
    /// GooglePurchaseリクエスト
    /// </summary>
    public class GooglePurchaseRequest : ISerializable
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="signedData">signed_data</param>
        /// <param name="signaure">signature</param>
        /// <param name="price">価格(単位分)</param>
        /// <param name="formattedPrice">currency_code + price</param>
        public GooglePurchaseRequest(string signedData, string signaure, string price, string formattedPrice)
        {
            // SignedData and Signature are passed through unchanged. Per
            // GooglePurchaseExceptionResponse, code 2050 means the signature did not match the
            // public key. GooglePurchaseResponse itself carries only a UserModel.
            SignedData = signedData;
            Signature = signaure;
            // Price is a string in minor currency units, and FormattedPrice is the currency code
            // plus the price, matching ApplePurchaseRequest.
            Price = price;
            FormattedPrice = formattedPrice;
        }
        /// <summary>
        /// signed_data
        /// </summary>
        public string SignedData { get; private set; }
        /// <summary>
        /// signature
        /// </summary>
        public string Signature { get; private set; }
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
    /// GooglePurchaseレスポンス
    /// </summary>
    public class GooglePurchaseResponse : IDeserializable
    {
        //GooglePurchaseResponse　インスタンス初期化
        public GooglePurchaseResponse()
        {
        }
        /// <summary>
        /// ユーザーモデル
        /// </summary>
        public UserModel UserModel { get; set; }
    }

    /// <summary>
    /// GooglePurchaseExceptionレスポンス定義
    /// </summary>
    public class GooglePurchaseExceptionResponse : IDeserializable
    {
        //GooglePurchaseExceptionResponse　インスタンス初期化
        public GooglePurchaseExceptionResponse()
        {
        }

        /// <summary>
        /// エラー時の値
        /// 0:OK
        /// 2000:Not found error: ユーザ情報が見つからないなどの時
        /// 2010:DeveloperPayloadエラー: Developerpayloadが不正な場合
        /// 2050:Signatureエラー: GoogleSignatureがPublicKeyとマッチしなかった時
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
