namespace Penguin.DM.Dbapi
{
    /// <summary>
    /// <para>Master data enum: the steps of the tutorial.</para>
    /// </summary>
    public enum TutorialStep
    {
        BeforeEpisode = 1,
        LiveTutorial = 2,
        Complete = 3,
        Finished = 4,
    }
}
