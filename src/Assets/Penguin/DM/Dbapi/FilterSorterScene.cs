namespace Penguin.DM.Dbapi
{
    /// <summary>
    /// <para>Master data enum: the scenes that have a filter and sorter.</para>
    /// </summary>
    public enum FilterSorterScene
    {
        CardList = 1,
        Album = 2,
        CardPowerUp = 3,
        BaseCardPowerUp = 4,
        BaseCardGradeUp = 5,
        MedalExchange = 6,
        StillList = 7,
        ContentBoardList = 8,
        SuitList = 9,
        BackgroundList = 10,
        PresentBox = 11,
        EventStorySelect = 12,
        SupporterSelect = 13,
        DeckCardSelect = 14,
    }
}
