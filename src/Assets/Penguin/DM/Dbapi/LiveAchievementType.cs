namespace Penguin.DM.Dbapi
{
    /// <summary>
    /// <para>Master data enum: the kinds of live achievement.</para>
    /// </summary>
    public enum LiveAchievementType
    {
        Score = 1,
        Combo = 2,
        Clear = 3,
    }
}
