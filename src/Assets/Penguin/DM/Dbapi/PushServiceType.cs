namespace Penguin.DM.Dbapi
{
    /// <summary>
    /// <para>Master data enum: the push notification services.</para>
    /// </summary>
    public enum PushServiceType
    {
        Mi = 1,
    }
}
