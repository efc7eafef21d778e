namespace Penguin.DM.Dbapi
{
    /// <summary>
    /// <para>Master data enum: the kinds of filter condition.</para>
    /// </summary>
    public enum FilterCondType
    {
        Card = 1,
        Idol = 2,
        PresentBox = 3,
        StoryEventTime = 4,
    }
}
