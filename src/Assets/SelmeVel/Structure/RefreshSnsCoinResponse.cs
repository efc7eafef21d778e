/*
 * Response whose only content is the returned user model.
 */
namespace SelmeVel.Structure
{
    public class RefreshSnsCoinResponse : IDeserializable
    {
        public RefreshSnsCoinResponse() { }
        public UserModel UserModel { get; set; }
    }
}
