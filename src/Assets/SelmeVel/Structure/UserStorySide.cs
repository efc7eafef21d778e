/*
 * User model element with a non-nullable ReadAt long, unlike the nullable one in
 * UserStoryEventMarathon.
 */
using Penguin.DM.Dbapi;

namespace SelmeVel.Structure
{
    public class UserStorySide : BaseUserModelElement
    {
        public UserStorySide()
        {
        }

        public long ReadAt { get; set; }
    }
}
