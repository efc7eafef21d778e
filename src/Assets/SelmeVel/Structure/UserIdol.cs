/*
 * Per-idol user state: the selected card and background image ids, plus the love level and love
 * value.
 */
using Penguin.DM.Dbapi;

namespace SelmeVel.Structure
{
    public class UserIdol : BaseUserModelElement
    {
        public UserIdol()
        {
        }

        public int IdolId { get; set; }
        public int SelectedCardId { get; set; }
        public int SelectedBackgroundImageId { get; set; }
        public int LoveLevel { get; set; }
        public int Love { get; set; }
    }
}
