/*
 * Registration request whose constructor sets nothing, so user name, password, registration type
 * and verify code all come from the public setters; unset strings stay null.
 */
using Penguin.DM.Dbapi;

namespace SelmeVel.Structure
{
    /// <summary>
    /// アカウント登録 APIのリクエスト
    /// </summary>
    public class RegisterKcAccountRequest : ISerializable
    {
        public RegisterKcAccountRequest()
        {
        }

        /** アカウント名 */
        public string UserName { get; set; }
        /** パスワード */
        public string Password { get; set; }
        /** アカウント登録区分 */
        public KcAccountType RegisterType { get; set; }
        /** ベリファイコード */
        public string VerifyCode { get; set; }


    }
}
