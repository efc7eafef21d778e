namespace SelmeVel.Structure
{
    /// <summary>
    /// アカウント紐付けリクエスト
    /// </summary>
    public class LinkGameServiceRequest : ISerializable
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="encryptedPlatformToken">暗号化されたPlatformToken</param>
        public LinkGameServiceRequest(string encryptedPlatformToken)
        {
            // Only the encrypted token is sent, with no mask, unlike GetGameServiceDataRequest.
            // LinkGameServiceResponse has no fields.
            EncryptedPlatformToken = encryptedPlatformToken;
        }
        /// <summary>
        /// 暗号化されたPlatformToken
        /// </summary>
        public string EncryptedPlatformToken { get; private set; }
    }

    /// <summary>
    /// アカウント紐付けレスポンス
    /// </summary>
    public class LinkGameServiceResponse : IDeserializable
    {
        //LinkGameServiceResponse インスタンス初期化
        public LinkGameServiceResponse() { }
    }
}
