namespace Penguin.DM.Dbapi
{
    /// <summary>
    /// <para>Master data enum: the balloons shown on a gacha button.</para>
    /// </summary>
    public enum GachaBalloonType
    {
        FreeOnlyOne = 1,
        DiscountOnlyOne = 2,
        DiscountPerDay = 3,
        LimitPerDay = 4,
        LimitPerTotal = 5,
        OptionalRarity = 6,
        End = 7,
    }
}
