/*
 * Builds a LoveInfo snapshot for one idol from the user's idol record (love level and love) and
 * the idol master's theme color. The constructor derives progress toward the next level from the
 * love-level master table. GetLoveInfo reads UserIdolByIdolId through its indexer, so the idol
 * must already exist in the user's data.
 */
using Transit = SelmeVel.Structure;
using Dbapi = Penguin.DM.Dbapi;

namespace Penguin.DM
{
    public class LoveInfoDM
    {
        public LoveInfoDM()
        {
        }

        /// <summary>
        /// アイドルのラブ情報取得
        /// </summary>
        /// <returns>The love info.</returns>
        /// <param name="idolId">アイドルID</param>
        public static LoveInfo GetLoveInfo(int idolId)
        {
            var idol = SelmeVelDM.UserDM.UserIdolByIdolId[idolId];
            return new LoveInfo(idolId: idolId, loveLevel: idol.LoveLevel, love: idol.Love, idolColor: new RGBA(Penguin.DM.Dbapi.IdolMaster.Get(idolId).ThemeColor));
        }

        public class LoveInfo
        {
            public LoveInfo(int idolId, int loveLevel, int love, RGBA idolColor)
            {
                IdolId = idolId;
                LoveLevel = loveLevel;
                Love = love;
                IdolColor = idolColor;

                // A null entry for loveLevel + 1 marks the top level. For example, if level 2
                // needs 100, level 3 needs 250 and Love is 175, then LoveToNextRank = 75 and the
                // rate = (175 - 100) / (250 - 100) = 0.5. The float casts stop integer division
                // from truncating the rate to 0.
                var nextLoveLevel = Dbapi.IdolLoveLevelMaster.Get(loveLevel + 1);
                if (nextLoveLevel != null)
                {
                    var loveLevel2 = Dbapi.IdolLoveLevelMaster.Get(loveLevel);
                    LoveToNextRank = nextLoveLevel.Love - Love;
                    LoveRateFromNextRank = (float)(Love - loveLevel2.Love) / (float)(nextLoveLevel.Love - loveLevel2.Love);
                }
                else
                {
                    // At the top level nothing remains to earn, so the rate is pinned at 1 (a full
                    // gauge).
                    LoveToNextRank = 0;
                    LoveRateFromNextRank = 1f;
                }
            }

            /// <summary>
            /// アイドルID
            /// </summary>
            /// <value>The idol identifier.</value>
            public int IdolId { get; private set; }
            /// <summary>
            /// ラブレベル
            /// </summary>
            /// <value>The love level.</value>
            public int LoveLevel { get; private set; }
            /// <summary>
            /// ラブ
            /// </summary>
            /// <value>The love.</value>
            public int Love { get; private set; }
            /// <summary>
            /// 次のランクまでのラブ
            /// </summary>
            /// <value>The rank to love.</value>
            public int LoveToNextRank { get; private set; }
            /// <summary>
            /// 次のランクまでのラブ 割合
            /// </summary>
            /// <value>The rank to love rate.</value>
            public float LoveRateFromNextRank { get; private set; }

            /// <summary>
            /// Built from the idol master's ThemeColor.
            /// </summary>
            public RGBA IdolColor { get; private set; }
        }
    }
}
