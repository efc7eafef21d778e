namespace Penguin.DM.Dbapi
{
    /// <summary>
    /// <para>Master data enum: the missions.</para>
    /// </summary>
    public enum Mission
    {
        LiveUnlock = 1,
        StoryUnlock = 2,
        SideStoryUnlock = 3,
        LoveLevel = 4,
        IdolTouchZoom = 5,
        EasyLiveCClear = 6,
    }
}
