/*
 * Password reset request of three strings, account name, password and verify code, which the
 * constructor takes in that order as acc, pass and verifycode; all stay publicly settable
 * afterwards.
 */
namespace SelmeVel.Structure
{

    ///<summary>
    /// パスワードリセットAPIのリクエスト
    ///</summary>
    public class ResetPasswordRequest : ISerializable
    {
        public ResetPasswordRequest(string acc, string pass, string verifycode)
        {
            AccountName = acc;
            Password = pass;
            VerifyCode = verifycode;
        }
        /// <summary>
        /// ユーザー名
        /// </summary>
        public string AccountName { get; set; }
        /// <summary>
        /// 初期パスワード
        /// </summary>
        public string Password { get; set; }
        /// <summary>
        /// ベリファイコード
        /// </summary>
        public string VerifyCode { get; set; }
    }

}
