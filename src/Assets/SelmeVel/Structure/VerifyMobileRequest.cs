/*
 * Mobile verification request of two strings, account name and message code, which the constructor
 * takes as acc and code; both remain publicly settable.
 */
namespace SelmeVel.Structure
{
    /// <summary>
    /// 携帯番号認証APIのリクエスト
    /// </summary>
    public class VerifyMobileRequest : ISerializable
    {
        public VerifyMobileRequest(string acc, string code)
        {
            AccountName = acc;
            MessageCode = code;
        }
        /// <summary>
        /// ユーザー名
        /// </summary>
        public string AccountName { get; set; }
        /// <summary>
        /// 本文
        /// </summary>
        public string MessageCode { get; set; }
    }
}
