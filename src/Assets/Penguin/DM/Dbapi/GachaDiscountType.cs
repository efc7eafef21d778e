namespace Penguin.DM.Dbapi
{
    /// <summary>
    /// <para>Master data enum: the discount of a gacha.</para>
    /// </summary>
    public enum GachaDiscountType
    {
        OnlyOne = 1,
        PerDay = 2,
    }
}
