namespace Penguin.DM.Dbapi
{
    /// <summary>
    /// <para>Master data enum: the rarity of a card.</para>
    /// </summary>
    public enum CardRarity
    {
        Normal = 1,
        Rare = 2,
        SuperRare = 3,
        UltraRare = 4,
        UR = 5,
    }
}
