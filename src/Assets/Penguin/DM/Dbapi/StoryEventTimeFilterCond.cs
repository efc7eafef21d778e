namespace Penguin.DM.Dbapi
{
    /// <summary>
    /// <para>Master data enum: the conditions of the event story time filter.</para>
    /// </summary>
    public enum StoryEventTimeFilterCond
    {
        None = 1,
        All = 2,
        H1 = 3,
        H2 = 4,
    }
}
