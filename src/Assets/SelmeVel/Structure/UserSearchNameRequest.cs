/*
 * Search request carrying one name string, set only by the constructor through a private setter.
 */
namespace SelmeVel.Structure
{
    /// <summary>
    /// ユーザーを Name より検索する時に使うリクエスト。
    /// </summary>
    public class UserSearchNameRequest : ISerializable
    {
        public UserSearchNameRequest(string searchName)
        {
            SearchName = searchName;
        }
        public string SearchName { get; private set; }
    }
}
