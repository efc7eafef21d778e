namespace Penguin.DM.Dbapi
{
    /// <summary>
    /// <para>Master data enum: the keys of the card sorter.</para>
    /// </summary>
    public enum SortCond
    {
        Id = 1,
        Rarity = 2,
        Level = 3,
        Grade = 4,
        SkillLevel = 5,
        Acquired = 6,
        Ability1 = 7,
        Ability2 = 8,
        Ability3 = 9,
        AbilityTotal = 10,
    }
}
