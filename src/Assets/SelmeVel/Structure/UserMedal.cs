/*
 * User model element holding an amount for one medal type.
 */
using Penguin.DM.Dbapi;

namespace SelmeVel.Structure
{
    public class UserMedal : BaseUserModelElement
    {
        public UserMedal()
        {
        }

        public MedalType MedalType { get; set; }
        public int Amount { get; set; }
    }
}
