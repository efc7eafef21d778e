namespace Penguin.DM.Dbapi
{
    /// <summary>
    /// <para>Master data enum: the kinds of story.</para>
    /// </summary>
    public enum StoryType
    {
        Prologue = 1,
        Main = 2,
        Side = 3,
        Event = 4,
    }
}
