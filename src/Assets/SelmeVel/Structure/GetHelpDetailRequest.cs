/*
 * Request payload carrying one HelpCategory enum, set in the constructor and left publicly
 * writable.
 */
using Penguin.DM.Dbapi;

namespace SelmeVel.Structure
{
    public class GetHelpDetailRequest : ISerializable
    {
        public GetHelpDetailRequest(HelpCategory helpCategory)
        {
            HelpCategory = helpCategory;
        }
        public HelpCategory HelpCategory { get; set; }
    }
}
