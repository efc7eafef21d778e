namespace Penguin.DM.Dbapi
{
    /// <summary>
    /// <para>Master data enum: the results of a purchase check.</para>
    /// </summary>
    public enum PurchasedResponseKind
    {
        Unknown = 1,
        UserDifferent = 2,
        ReceiptOutOfDate = 3,
        FailedToConnectToAppStore = 4,
    }
}
