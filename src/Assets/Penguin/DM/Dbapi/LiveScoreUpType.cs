namespace Penguin.DM.Dbapi
{
    /// <summary>
    /// <para>Master data enum: the kinds of score up in a live.</para>
    /// </summary>
    public enum LiveScoreUpType
    {
        Maxperfect = 1,
        Perfect = 2,
        Great = 3,
        Ok = 4,
        Miss = 5,
        ScoreUpMaxperfect = 6,
        ScoreUpPerfect = 7,
        ScoreUpGreat = 8,
        ScoreUpOk = 9,
        ScoreUpMiss = 10,
        LongNoteHold = 11,
        FullCombo = 12,
        Cutin = 13,
    }
}
