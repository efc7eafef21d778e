namespace Penguin.DM.Dbapi
{
    /// <summary>
    /// <para>Master data enum: the kinds of history.</para>
    /// </summary>
    public enum HistoryType
    {
        Gacha = 1,
        Shop = 2,
        PresentReceive = 3,
        CardConsumed = 4,
        VirtualMoneyAcquisition = 5,
        VirtualMoneyConsumed = 6,
    }
}
