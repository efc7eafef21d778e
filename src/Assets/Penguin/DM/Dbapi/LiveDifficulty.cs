namespace Penguin.DM.Dbapi
{
    /// <summary>
    /// <para>Master data enum: the difficulty of a live.</para>
    /// </summary>
    public enum LiveDifficulty
    {
        Easy = 1,
        Normal = 2,
        Hard = 3,
        Pro = 4,
    }
}
