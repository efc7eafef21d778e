/*
 * Identity check request of three strings, user name, identity number and mobile number, passed to
 * the constructor in that order; because all three are strings, swapped arguments compile without
 * warning, and every property stays publicly settable.
 */
namespace SelmeVel.Structure
{
    /// <summary>
    /// 本人確認APIのリクエスト
    /// </summary>
    public class VerifyUserIdentityRequest : ISerializable
    {
        public VerifyUserIdentityRequest(string name, string identityNum, string mobileNum)
        {
            UserName = name;
            IdentityNum = identityNum;
            MobileNum = mobileNum;
        }
        /// <summary>
        /// ユーザー名
        /// </summary>
        public string UserName { get; set; }
        /// <summary>
        /// 識別番号
        /// </summary>
        public string IdentityNum { get; set; }
        /// <summary>
        /// 携帯番号
        /// </summary>
        public string MobileNum { get; set; }
    }
}
