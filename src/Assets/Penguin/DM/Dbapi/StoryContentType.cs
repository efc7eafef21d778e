namespace Penguin.DM.Dbapi
{
    /// <summary>
    /// <para>Master data enum: the kinds of content a story unlocks.</para>
    /// </summary>
    public enum StoryContentType
    {
    }
}
