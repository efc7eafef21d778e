namespace SelmeVel.Structure
{
    /// <summary>
    /// Twitter連携リクエスト
    /// </summary>
    public class LinkTwitterRequest : ISerializable
    {
        /// <summary>
        /// LinkTwitterRequest インスタンス
        /// </summary>
        /// <param name="encryptedTwitterId">暗号化されたTwitterId</param>
        /// <param name="encryptedTwitterAuthToken">暗号化されたtwitter_token_auth</param>
        /// <param name="encryptedTwitterSecretToken">暗号化されたtwitter_token_secret</param>
        public LinkTwitterRequest(string encryptedTwitterId, string encryptedTwitterAuthToken, string encryptedTwitterSecretToken)
        {
            // These are the same three encrypted values as GetTwitterDataRequest, without the
            // mask. All are strings, so id, auth token and secret token must come in that order.
            // The response returns a UserModel.
            EncryptedTwitterId = encryptedTwitterId;
            EncryptedTwitterAuthToken = encryptedTwitterAuthToken;
            EncryptedTwitterSecretToken = encryptedTwitterSecretToken;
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
    }

    /// <summary>
    /// Twitter連携レスポンス
    /// </summary>
    public class LinkTwitterResponse : IDeserializable
    {
        //LinkTwitterResponse インスタンス初期化
        public LinkTwitterResponse() { }
        /// <summary>
        /// ユーザーモデル
        /// </summary>
        public UserModel UserModel { get; set; }
    }
}
