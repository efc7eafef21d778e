/*
 * User model element pairing a Mission object with an int stage of progress.
 */
using Penguin.DM.Dbapi;

namespace SelmeVel.Structure
{
    public class UserMission : BaseUserModelElement
    {
        public UserMission()
        {
        }

        public Mission Mission { get; set; }
        public int Stage { get; set; }
    }
}
