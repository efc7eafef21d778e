/*
 * The user's progress in one marathon event as a user model element: points, status, chosen
 * difficulty, clear counts, the current mission and a point bonus.
 */
using Penguin.DM.Dbapi;

namespace SelmeVel.Structure
{
    public class UserEventMarathon : BaseUserModelElement
    {
        public UserEventMarathon()
        {
        }

        public int EventMarathonId { get; set; }
        public int Point { get; set; }
        public EventMarathonStatus Status { get; set; }
        public LiveDifficulty Difficulty { get; set; }
        public int CurrentLiveClearNo { get; set; }
        public int MaxLiveClearNo { get; set; }
        /// <summary>
        /// Nullable, so there may be no current mission, while CurrentMissionCount still always
        /// holds an int.
        /// </summary>
        public int? CurrentMissionId { get; set; }
        public int CurrentMissionCount { get; set; }
        public int ClearCount { get; set; }
        public int EventPointBonus { get; set; }
    }
}
