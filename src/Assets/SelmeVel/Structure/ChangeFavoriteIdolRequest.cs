/*
 * Request payload with one idol ID, set by the constructor but publicly writable afterwards.
 */
namespace SelmeVel.Structure
{
    public class ChangeFavoriteIdolRequest : ISerializable
    {
        public ChangeFavoriteIdolRequest(int idolId)
        {
            IdolId = idolId;
        }
        public int IdolId { get; set; }
    }
}
