/*
 * Holds the live, category and difficulty picked on live selection; the constructor sets all
 * three, and public setters let each change afterwards.
 */
using Penguin.DM.Dbapi;

namespace SelmeVel
{
    // ライブ選択で保持する情報
    public class LiveSelectState
    {
        public LiveSelectState(int liveId, LiveCategory category, LiveDifficulty difficulty)
        {
            LiveId = liveId;
            Category = category;
            Difficulty = difficulty;
        }

        public int LiveId { get; set; }

        public LiveCategory Category { get; set; }

        public LiveDifficulty Difficulty { get; set; }
    }
}
