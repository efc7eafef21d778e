/*
 * Score record of one live, nested inside FinishLiveRequest: score, rank, max combo, remaining HP
 * and a tap-judgement count map; the constructor sets every value and the private setters keep
 * them fixed.
 */
using System.Collections.Generic;
using Penguin.DM.Dbapi;

namespace SelmeVel.Structure
{
    /// <summary>
    /// ライブリザルト
    /// </summary>
    public class LiveResult : ISerializable
    {
        public LiveResult(
            int score,
            LiveScoreRank rank,
            int combo,
            int hp,
            Dictionary<LiveScoreUpType, int> tapResult) {
            Score = score;
            Rank = rank;
            Combo = combo;
            Hp = hp;
            // The dictionary reference is kept as passed, so later changes to the caller's
            // dictionary show up in this result.
            TapResult = tapResult;
        }

        /// <summary>
        /// スコア
        /// </summary>
        public int Score { get; private set; }
        /// <summary>
        /// ランク
        /// </summary>
        public LiveScoreRank Rank { get; private set; }
        /// <summary>
        /// 最大コンボ数
        /// </summary>
        public int Combo { get; private set; }
        /// <summary>
        /// 残りHP
        /// </summary>
        public int Hp { get; private set; }
        /// <summary>
        /// Tap判定細分
        /// </summary>
        public Dictionary<LiveScoreUpType, int> TapResult { get; private set; }
    }
}
