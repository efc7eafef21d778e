/*
 * Login request carrying the account name, password, OS name and OS version strings, all passed to
 * the constructor and publicly settable afterwards.
 */
namespace SelmeVel.Structure
{
    ///<summary>
    /// ログイン・APIのリクエスト引数
    ///</summary>
    public class LoginKcAccountRequest : ISerializable
    {
        /// <summary>
        /// Argument order is username, password, OS name, OS version; all four are strings, so a
        /// swapped pair still compiles.
        /// </summary>
        public LoginKcAccountRequest(string username, string password, string osName, string osVersion)
        {
            UserName = username;
            Password = password;
            OsName = osName;
            OsVersion = osVersion;
        }

        ///<summary>
        /// アカウント名
        ///</summary>
        public string UserName { get; set; }

        ///<summary>
        /// パスワード
        ///</summary>
        public string Password { get; set; }

        ///<summary>
        /// OS名
        ///</summary>
        public string OsName { get; set; }

        ///<summary>
        /// OSバージョン
        ///</summary>
        public string OsVersion { get; set; }
    }
}
