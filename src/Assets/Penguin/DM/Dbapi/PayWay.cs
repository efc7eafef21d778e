namespace Penguin.DM.Dbapi
{
    /// <summary>
    /// <para>Master data enum: the payment services.</para>
    /// </summary>
    public enum PayWay
    {
        Alipay = 1,
        Wechatpay = 2,
        Shengpay = 3,
    }
}
