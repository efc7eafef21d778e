namespace Penguin.DM.Dbapi
{
    /// <summary>
    /// <para>Master data enum: the draw limit of a gacha.</para>
    /// </summary>
    public enum GachaLimitType
    {
        PerDay = 1,
        PerTotal = 2,
    }
}
