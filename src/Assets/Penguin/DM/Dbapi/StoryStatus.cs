namespace Penguin.DM.Dbapi
{
    /// <summary>
    /// <para>Master data enum: the reading state of a story.</para>
    /// </summary>
    public enum StoryStatus
    {
        New = 1,
        Incomplete = 2,
        Complete = 3,
    }
}
