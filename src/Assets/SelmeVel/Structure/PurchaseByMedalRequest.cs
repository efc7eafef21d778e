/*
 * Carries a single int id for a medal purchase; the constructor sets it and the private setter
 * keeps it read-only outside the class.
 */
using Penguin.DM.Dbapi;

namespace SelmeVel.Structure
{
    public class PurchaseByMedalRequest : ISerializable
    {
        public PurchaseByMedalRequest(int id)
        {
            Id = id;
        }

        public int Id { get; private set; }
    }
}
