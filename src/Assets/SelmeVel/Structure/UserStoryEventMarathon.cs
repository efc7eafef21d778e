/*
 * User model element with only a nullable ReadAt, which stays null until a read time is set.
 */
using Penguin.DM.Dbapi;

namespace SelmeVel.Structure
{
    public class UserStoryEventMarathon : BaseUserModelElement
    {
        public UserStoryEventMarathon()
        {
        }

        public long? ReadAt { get; set; }
    }
}
