namespace Penguin.DM.Dbapi
{
    /// <summary>
    /// <para>Master data enum: the categories of shop product.</para>
    /// </summary>
    public enum ProductCategory
    {
        VirtualMoney = 1,
        GachaPoint = 2,
        LivePoint = 3,
        Item = 4,
    }
}
