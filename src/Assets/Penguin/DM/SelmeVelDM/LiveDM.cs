/*
 * Maps each live score rank to its localized display text, looked up in the "live" text group
 * under a separate key per rank. Any value other than the six ranks S to E throws
 * ArgumentException, so a new LiveScoreRank member needs its own case here.
 */
using System;
using Penguin.DM.Dbapi;

namespace Penguin.DM.SelmeVelDM
{
    /// <summary>
    /// ライブ関連.
    /// </summary>
    public static class LiveDM
    {
        /// <summary>
        /// ライブスコアのランクを表す文字列取得
        /// </summary>
        /// <returns>The rank string.</returns>
        /// <param name="scoreRank">Score rank.</param>
        public static string GetRankString(LiveScoreRank scoreRank)
        {
            switch (scoreRank) {
            case LiveScoreRank.RankS:
                return LocaleDM.GetText ("live", "live_score_rank_s");
            case LiveScoreRank.RankA:
                return LocaleDM.GetText ("live", "live_score_rank_a");
            case LiveScoreRank.RankB:
                return LocaleDM.GetText ("live", "live_score_rank_b");
            case LiveScoreRank.RankC:
                return LocaleDM.GetText ("live", "live_score_rank_c");
            case LiveScoreRank.RankD:
                return LocaleDM.GetText ("live", "live_score_rank_d");
            case LiveScoreRank.RankE:
                return LocaleDM.GetText ("live", "live_score_rank_e");
            default:
                throw new ArgumentException ();
            }
        }
    }
}
