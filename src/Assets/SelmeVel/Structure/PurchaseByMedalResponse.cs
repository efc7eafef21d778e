/*
 * Holds the user model returned from a medal purchase, filled through a public setter after
 * parameterless construction.
 */
namespace SelmeVel.Structure
{
    public class PurchaseByMedalResponse : IDeserializable
    {
        public PurchaseByMedalResponse()
        {
        }

        public UserModel UserModel { get; set; }
    }
}
