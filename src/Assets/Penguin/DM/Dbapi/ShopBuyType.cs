namespace Penguin.DM.Dbapi
{
    /// <summary>
    /// <para>Master data enum: what a shop product is paid with.</para>
    /// </summary>
    public enum ShopBuyType
    {
        Money = 1,
        SnsCoin = 2,
        GachaPoint = 3,
        Medal = 4,
    }
}
