namespace SelmeVel.Structure
{
    /// <summary>
    /// Twitterデータ取得リクエスト
    /// </summary>
    public class GetTwitterDataRequest : ISerializable
    {
        /// <summary>
        /// GetTwitterDataRequest インスタンス初期化
        /// </summary>
        /// <param name="encryptedTwitterId">暗号化されたTwitterId</param>
        /// <param name="encryptedTwitterAuthToken">暗号化されたTwitterTokenAuth</param>
        /// <param name="encryptedTwitterSecretToken">暗号化されたtwitterTokenSecret</param>
        /// <param name="mask">マスク</param>
        public GetTwitterDataRequest(string encryptedTwitterId, string encryptedTwitterAuthToken, string encryptedTwitterSecretToken, string mask)
        {
            // All four arguments are strings, with the mask last after the three encrypted values,
            // so the order must match the parameters exactly. As in GetGameServiceDataResponse,
            // the response wraps the user fields in Data.
            EncryptedTwitterId = encryptedTwitterId;
            EncryptedTwitterAuthToken = encryptedTwitterAuthToken;
            EncryptedTwitterSecretToken = encryptedTwitterSecretToken;
            Mask = mask;
        }
        /// <summary>
        /// Twitter のユーザーID
        /// </summary>
        public string EncryptedTwitterId { get; private set; }
        /// <summary>
        /// Twitter のauth_token
        /// </summary>
        public string EncryptedTwitterAuthToken { get; private set; }
        /// <summary>
        /// Twitter のsecret_token
        /// </summary>
        public string EncryptedTwitterSecretToken { get; private set; }
        /// <summary>
        /// マスク
        /// </summary>
        public string Mask { get; private set; }
    }

    /// <summary>
    /// Twitterデータ取得レスポンス
    /// </summary>
    public class GetTwitterDataResponse : IDeserializable
    {
        //GetTwitterDataResponse インスタンス初期化
        public GetTwitterDataResponse() { }
        /// <summary>
        /// Twitterのユーザーデータ
        /// </summary>
        public GetTwitterDataResponseData Data { get; set; }
    }

    /// <summary>
    /// Twitterのユーザーデータ
    /// </summary>
    public class GetTwitterDataResponseData : IDeserializable
    {
        //GetTwitterDataResponseData インスタンス初期化
        public GetTwitterDataResponseData() { }
        /// <summary>
        /// ユーザーID
        /// </summary>
        public int UserId { get; set; }
        /// <summary>
        /// 認証キー
        /// </summary>
        public string AuthorizationKey { get; set; }
        /// <summary>
        /// 名前
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// ランク
        /// </summary>
        public int Rank { get; set; }
        /// <summary>
        /// 最終ログイン日時
        /// </summary>
        public long LastLoginAt { get; set; }
        /// <summary>
        /// 無償SNSコイン
        /// </summary>
        public int FreeSnsCoin { get; set; }
        /// <summary>
        /// 有償SNSコイン
        /// </summary>
        public int PaymentSnsCoin { get; set; }
    }
}
