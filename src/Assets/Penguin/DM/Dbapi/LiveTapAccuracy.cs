namespace Penguin.DM.Dbapi
{
    /// <summary>
    /// <para>Master data enum: the judgement of a tap, best first.</para>
    /// </summary>
    public enum LiveTapAccuracy
    {
        Maxperfect = 1,
        Perfect = 2,
        Great = 3,
        Ok = 4,
        Miss = 5,
    }
}
