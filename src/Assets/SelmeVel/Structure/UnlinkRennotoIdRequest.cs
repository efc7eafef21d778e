/*
 * Request and response for unlinking a RennotoId. The request sends only the encrypted auth code,
 * which is set once in the constructor, and the response declares no fields.
 */
namespace SelmeVel.Structure
{
    /// <summary>
    /// RennotoId連携解除リクエスト
    /// </summary>
    public class UnlinkRennotoIdRequest : ISerializable
    {
        /// <summary>
        /// Expects the auth code already encrypted and stores it as given.
        /// </summary>
        public UnlinkRennotoIdRequest(string encryptedRennotoIdAuthCode)
        {
            EncryptedRennotoIdAuthCode = encryptedRennotoIdAuthCode;
        }
        /// <summary>
        /// 暗号化されたKlabIDのauth_code
        /// </summary>
        public string EncryptedRennotoIdAuthCode { get; private set; }
    }

    /// <summary>
    /// RennotoId連携解除レスポンス
    /// </summary>
    public class UnlinkRennotoIdResponse : IDeserializable
    {
        //UnlinkRennotoIdResponse インスタンス初期化
        public UnlinkRennotoIdResponse() { }
    }
}
