/*
 * Request payload holding one idol ID, passed through the constructor and left publicly settable.
 */
namespace SelmeVel.Structure
{
    /// <summary>
    /// 親密度一覧のリクエスト情報
    /// </summary>
    public class FetchFriendshipRequest : ISerializable
    {
        public FetchFriendshipRequest(int idolId)
        {
            IdolId = idolId;
        }
        public int IdolId { get; set; }
    }
}
