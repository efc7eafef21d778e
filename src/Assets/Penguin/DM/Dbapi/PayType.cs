namespace Penguin.DM.Dbapi
{
    /// <summary>
    /// <para>Master data enum: the ways of paying.</para>
    /// </summary>
    public enum PayType
    {
        SnsCoin = 1,
        BillingSnsCoin = 2,
        GachaPoint = 3,
        Alipay = 4,
        Wexin = 5,
        YingLian = 6,
        YiBao = 7,
        JD = 8,
        Baidu = 9,
    }
}
