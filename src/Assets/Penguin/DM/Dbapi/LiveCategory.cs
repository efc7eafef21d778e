namespace Penguin.DM.Dbapi
{
    /// <summary>
    /// <para>Master data enum: the categories of live.</para>
    /// </summary>
    public enum LiveCategory
    {
        Permanent = 1,
        Campaign = 2,
        EventMarathon = 3,
    }
}
