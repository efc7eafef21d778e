/*
 * Search result holding an array of OtherUser entries.
 */
namespace SelmeVel.Structure
{
    public class UserSearchResponse : IDeserializable
    {
        public UserSearchResponse() { }
        public OtherUser[] UserSearchList { get; set; }
    }
}
