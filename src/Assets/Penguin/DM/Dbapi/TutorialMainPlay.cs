namespace Penguin.DM.Dbapi
{
    /// <summary>
    /// <para>Master data enum: the steps of the main play tutorial.</para>
    /// </summary>
    public enum TutorialMainPlay
    {
        MainStory = 1,
        Live = 2,
        Gacha = 3,
        Lesson = 4,
        MainStory2 = 5,
        Finished = 6,
    }
}
