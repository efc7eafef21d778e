namespace Penguin.DM.Dbapi
{
    /// <summary>
    /// <para>Master data enum: the categories of platform achievement.</para>
    /// </summary>
    public enum PlatformAchievementCategory
    {
        LiveClear = 1,
        LevelUp = 2,
        DifficultyEasy = 3,
        DifficultyNormal = 4,
        DifficultyHard = 5,
        DifficultyPro = 6,
        StoryFinished = 7,
        FullCombos = 8,
    }
}
