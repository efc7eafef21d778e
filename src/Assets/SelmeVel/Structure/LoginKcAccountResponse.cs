namespace SelmeVel.Structure
{

    ///<summary>
    ///ログイン・APIのレスポンス
    ///</summary>
    public class LoginKcAccountResponse : IDeserializable
    {
        /// <summary>
        /// UserToken stays null if the reply omits it, so check it before storing.
        /// </summary>
        public LoginKcAccountResponse() { }
        ///<summary>
        /// ユーザー認証トークン
        ///</summary>
        public string UserToken { get; set; }
    }

}
