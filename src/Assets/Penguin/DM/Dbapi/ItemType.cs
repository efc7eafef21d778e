namespace Penguin.DM.Dbapi
{
    /// <summary>
    /// <para>Master data enum: the kinds of item.</para>
    /// </summary>
    public enum ItemType
    {
        Card = 1,
        SnsCoin = 2,
        GachaPoint = 3,
        LivePoint = 4,
        Medal = 5,
        CardExp = 6,
        CardCase = 7,
        ContentUnlock = 8,
        StoryMainPoint = 9,
        StoryEventPoint = 10,
        EventMarathonPoint = 11,
    }
}
