namespace Penguin.DM.Dbapi
{
    /// <summary>
    /// <para>Master data enum: the kinds of KC account.</para>
    /// </summary>
    public enum KcAccountType
    {
        Normal = 1,
        Mobile = 2,
    }
}
