namespace Penguin.DM.Dbapi
{
    /// <summary>
    /// <para>Master data enum: the icon of a slide note.</para>
    /// </summary>
    public enum LiveSlideNoteIconType
    {
        None = 1,
        HeadLeft = 2,
        HeadCenter = 3,
        HeadRight = 4,
        TailLeft = 5,
        TailCenter = 6,
        TailRight = 7,
    }
}
