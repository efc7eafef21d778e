/*
 * Carries a single int id for a purchase paid in SNS coins; the constructor's private setter fixes
 * it.
 */
using Penguin.DM.Dbapi;

namespace SelmeVel.Structure
{
    public class PurchaseBySnsCoinRequest : ISerializable
    {
        public PurchaseBySnsCoinRequest(int id)
        {
            Id = id;
        }

        public int Id { get; private set; }
    }
}
