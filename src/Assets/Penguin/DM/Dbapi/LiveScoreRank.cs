namespace Penguin.DM.Dbapi
{
    /// <summary>
    /// <para>Master data enum: the score rank of a live.</para>
    /// </summary>
    public enum LiveScoreRank
    {
        RankE = 1,
        RankD = 2,
        RankC = 3,
        RankB = 4,
        RankA = 5,
        RankS = 6,
    }
}
