/*
 * Main story part progress: the new episode number and a nullable read episode number, which can
 * be absent.
 */
using Penguin.DM.Dbapi;

namespace SelmeVel.Structure
{
    public class UserStoryMainPart : BaseUserModelElement
    {
        public UserStoryMainPart()
        {
        }

        public int NewEpisodeNo { get; set; }
        public int? ReadEpisodeNo { get; set; }
    }
}
