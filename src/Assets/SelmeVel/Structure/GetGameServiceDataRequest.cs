namespace SelmeVel.Structure
{
    /// <summary>
    /// アカウント連携データ取得リクエスト
    /// </summary>
    public class GetGameServiceDataRequest : ISerializable
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="mask">マスク</param>
        /// <param name="encryptedPlatformToken">暗号化されたPlatformToken</param>
        public GetGameServiceDataRequest(string mask, string encryptedPlatformToken)
        {
            // The mask is sent with the encrypted token, as in the RennotoId and Twitter data
            // requests. The response wraps the linked account's user id, authorization key, rank,
            // last login time, and free and paid SNS coins in Data.
            Mask = mask;
            EncryptedPlatformToken = encryptedPlatformToken;
        }
        /// <summary>
        /// マスク
        /// </summary>
        public string Mask { get; private set; }
        /// <summary>
        /// 暗号化されたPlatformToken
        /// </summary>
        public string EncryptedPlatformToken { get; private set; }
    }

    /// <summary>
    /// アカウント連携データ取得レスポンス
    /// </summary>
    public class GetGameServiceDataResponse : IDeserializable
    {
        //GetGameServiceDataResponse インスタンス初期化
        public GetGameServiceDataResponse() { }
        /// <summary>
        /// Gamedata
        /// </summary>
        public GetGameServiceDataResponseData Data { get; set; }
    }

    /// <summary>
    /// アカウント連携ユーザーデータ
    /// </summary>
    public class GetGameServiceDataResponseData : IDeserializable
    {
        //GetGameServiceDataResponseData インスタンス初期化
        public GetGameServiceDataResponseData() { }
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
