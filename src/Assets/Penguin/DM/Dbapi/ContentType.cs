namespace Penguin.DM.Dbapi
{
    /// <summary>
    /// <para>Master data enum: the kinds of card content.</para>
    /// </summary>
    public enum ContentType
    {
        Ability = 1,
        CardImage = 2,
        Suit = 3,
        SideStory = 4,
        HomeVoiceMotionSet = 5,
    }
}
