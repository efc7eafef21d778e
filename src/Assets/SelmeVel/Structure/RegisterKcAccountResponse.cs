namespace SelmeVel.Structure
{
    /// <summary>
    /// アカウント登録 API のレスポンス
    /// </summary>
    public class RegisterKcAccountResponse : IDeserializable
    {
        /// <summary>
        /// UserToken is the only field, matching LoginKcAccountResponse.
        /// </summary>
        public RegisterKcAccountResponse()
        {

        }

        /// <summary>
        /// ユーザー認証トークン
        /// </summary>
        public string UserToken { get; set; }


    }
}
