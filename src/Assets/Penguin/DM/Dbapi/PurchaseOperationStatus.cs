namespace Penguin.DM.Dbapi
{
    /// <summary>
    /// <para>Master data enum: the state of a purchase operation.</para>
    /// </summary>
    public enum PurchaseOperationStatus
    {
    }
}
