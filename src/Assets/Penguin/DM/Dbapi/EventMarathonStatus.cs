namespace Penguin.DM.Dbapi
{
    /// <summary>
    /// <para>Master data enum: the state of an event marathon.</para>
    /// </summary>
    public enum EventMarathonStatus
    {
        Entrance = 1,
    }
}
