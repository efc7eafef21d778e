/*
 * Response whose only content is a boolean active flag.
 */
namespace SelmeVel.Structure
{
    /// <summary>
    /// ユーザー本人確認完了有無APIのレスポンス
    /// </summary>
    public class VerifyUserIsActiveResponse : IDeserializable
    {
        public VerifyUserIsActiveResponse() { }
        public bool IsActive { get; set; }
    }
}
