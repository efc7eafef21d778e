/*
 * Request payload wrapping one account name string; the constructor stores its argument, and the
 * public setter lets callers replace it later.
 */
namespace SelmeVel.Structure
{
    /// <summary>
    /// ユーザー存在チェックAPIのリクエスト
    /// </summary>
    public class CheckUserIsExistRequest : ISerializable
    {
        public CheckUserIsExistRequest(string account)
        {
            AccountName = account;
        }
        /// <summary>
        /// ユーザー名
        /// </summary>
        public string AccountName { get; set; }
    }
}
