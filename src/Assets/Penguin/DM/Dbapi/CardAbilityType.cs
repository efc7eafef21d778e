namespace Penguin.DM.Dbapi
{
    /// <summary>
    /// <para>Master data enum: the three abilities of a card.</para>
    /// </summary>
    public enum CardAbilityType
    {
        Ability1 = 1,
        Ability2 = 2,
        Ability3 = 3,
    }
}
