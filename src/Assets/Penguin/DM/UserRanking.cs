using Penguin.DM.Dbapi;
using Penguin.DM.SelmeVelDM;

namespace Penguin.DM
{
    /// <summary>
    /// ランキングの一行
    /// </summary>
    public class UserRanking
    {
        public UserRanking(int userId, Ranking ranking, string name, int level, int? score, CardThumbnailLite leaderCardThumbnail, int loveLevel)
        {
            UserId = userId;
            Ranking = ranking;
            Name = name;
            Level = level;
            Score = score;
            LeaderCardThumbnail = leaderCardThumbnail;
            LoveLevel = loveLevel;
            LoveColor = new RGBA(IdolMaster.Get(CardMaster.Get(leaderCardThumbnail.CardId).IdolId).ThemeColor);
            IsMe = userId == UserDM.UserId;
        }

        public int UserId { get; private set; }
        public Ranking Ranking { get; private set; }
        public string Name { get; private set; }
        public int Level { get; private set; }
        public int? Score { get; private set; }
        public CardThumbnailLite LeaderCardThumbnail { get; private set; }
        public int LoveLevel { get; private set; }
        public RGBA LoveColor { get; private set; }
        public bool IsMe { get; private set; }
    }
}
