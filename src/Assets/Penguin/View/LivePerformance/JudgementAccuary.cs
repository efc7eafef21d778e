using Penguin.DM.Dbapi;

namespace Penguin.View.LivePerformance
{
    /// <summary>
    /// 判定の境目です
    /// </summary>
    public static class JudgementAccuary
    {
        /// <summary>これ以上(悪い)はミスです</summary>
        public const LiveTapAccuracy Miss = LiveTapAccuracy.Miss;
    }
}
