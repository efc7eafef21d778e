namespace SelmeVel.Structure
{
    /// <summary>
    /// RennotoIdデータ取得リクエスト
    /// </summary>
    public class GetRennotoIdDataRequest : ISerializable
    {
        /// <summary>
        /// GetRennotoIdDataRequest インスタンス初期化
        /// </summary>
        /// <param name="encryptedRennotoIdAuthCode">暗号化されたKlabIdAuthCode</param>
        /// <param name="mask">マスク</param>
        public GetRennotoIdDataRequest(string encryptedRennotoIdAuthCode, string mask)
        {
            // Argument order is auth code then mask, the reverse of GetGameServiceDataRequest's
            // mask then token. Both are strings, so swapped arguments still compile. Unlike the
            // GameService and Twitter responses, the response holds the user fields directly with
            // no Data wrapper.
            EncryptedRennotoIdAuthCode = encryptedRennotoIdAuthCode;
            Mask = mask;
        }
        /// <summary>
        /// 暗号化されたKlabIDのauth_code
        /// </summary>
        public string EncryptedRennotoIdAuthCode { get; private set; }
        /// <summary>
        /// マスク
        /// </summary>
        public string Mask { get; private set; }
    }

    /// <summary>
    /// RennotoId連携ユーザーデータ取得レスポンス
    /// </summary>
    public class GetRennotoIdDataResponse : IDeserializable
    {
        //GetRennotoIdDataResponse インスタンス初期化
        public GetRennotoIdDataResponse() { }
        /// <summary>
        /// ユーザーID
        /// </summary>
        public int UserId { get; set; }
        /// <summary>
        /// ユーザー認証キー
        /// </summary>
        public string AuthorizationKey { get; set; }
        /// <summary>
        /// ユーザー表示名
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// ユーザーランク
        /// </summary>
        public int Rank { get; set; }
        /// <summary>
        /// ユーザーの最終ログイン日時
        /// </summary>
        public long LastLoginAt { get; set; }
        /// <summary>
        /// ユーザー無償コイン数
        /// </summary>
        public int FreeSnsCoin { get; set; }
        /// <summary>
        /// ユーザー有償コイン数
        /// </summary>
        public int PaymentSnsCoin { get; set; }
    }
}
