namespace SelmeVel.Structure
{
    /// <summary>
    /// RennotoId連携リクエスト
    /// </summary>
    public class LinkRennotoIdRequest : ISerializable
    {
        /// <summary>
        /// RennotoId連携リクエスト インスタンス初期化
        /// </summary>
        /// <param name="encryptedRennotoIdAuthCode">暗号化されたKlabIdAuthCode</param>
        public LinkRennotoIdRequest(string encryptedRennotoIdAuthCode)
        {
            // Sends the encrypted auth code without a mask. The response returns a UserModel,
            // unlike LinkGameServiceResponse, which has no fields.
            EncryptedRennotoIdAuthCode = encryptedRennotoIdAuthCode;
        }
        /// <summary>
        /// 暗号化されたKlabIDのauth_code
        /// </summary>
        public string EncryptedRennotoIdAuthCode { get; private set; }
    }

    /// <summary>
    /// RennotoId連携レスポンス
    /// </summary>
    public class LinkRennotoIdResponse : IDeserializable
    {
        //LinkRennotoIdResponse インスタンス初期化
        public LinkRennotoIdResponse() { }
        /// <summary>
        /// ユーザーモデル
        /// </summary>
        public UserModel UserModel { get; set; }
    }
}
