namespace Penguin.DM.Dbapi
{
    /// <summary>
    /// <para>Master data enum: the end state of a live.</para>
    /// </summary>
    public enum LiveStatus
    {
        Complete = 1,
        NotCleared = 2,
        Cancel = 3,
    }
}
