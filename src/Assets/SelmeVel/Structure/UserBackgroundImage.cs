/*
 * User model element that records only when a background image was acquired, as a long value.
 */
using Penguin.DM.Dbapi;

namespace SelmeVel.Structure
{
    public class UserBackgroundImage : BaseUserModelElement
    {
        public UserBackgroundImage()
        {
        }
        public long AcquiredAt { get; set; }
    }
}
