/*
 * Result of finishing a live: the returned user model, the Reward earned and a friend-request
 * flag.
 */
namespace SelmeVel.Structure
{
    public class FinishLiveResponse : IDeserializable
    {
        public FinishLiveResponse() { }
        public UserModel UserModel { get; set; }
        public Reward Reward { get; set; }
        public bool CanFriendRequest { get; set; }
    }
}
