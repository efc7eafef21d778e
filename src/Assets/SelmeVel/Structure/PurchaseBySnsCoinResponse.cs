/*
 * Holds the user model returned from an SNS coin purchase, filled through its public setter.
 */
namespace SelmeVel.Structure
{
    public class PurchaseBySnsCoinResponse : IDeserializable
    {
        public PurchaseBySnsCoinResponse()
        {
        }

        public UserModel UserModel { get; set; }
    }
}
