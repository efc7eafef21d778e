namespace Penguin.DM.Dbapi
{
    /// <summary>
    /// <para>Master data enum: the kind of an event marathon mission.</para>
    /// </summary>
    public enum EventMarathonMissionType
    {
        ScoreRank = 1,
        FullCombo = 2,
        JustPerfect = 3,
    }
}
