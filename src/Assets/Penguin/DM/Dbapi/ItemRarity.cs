namespace Penguin.DM.Dbapi
{
    /// <summary>
    /// <para>Master data enum: the rarity of an item.</para>
    /// </summary>
    public enum ItemRarity
    {
        Normal = 1,
        Rare = 2,
        Premier = 3,
    }
}
