namespace Penguin.DM.Dbapi
{
    /// <summary>
    /// <para>Master data enum: the achievement stage of a live.</para>
    /// </summary>
    public enum LiveAchievementStage
    {
        Unknown = 1,
        Stage1 = 2,
        Stage2 = 3,
        Stage3 = 4,
        Stage4 = 5,
    }
}
