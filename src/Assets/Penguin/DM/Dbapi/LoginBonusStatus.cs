namespace Penguin.DM.Dbapi
{
    /// <summary>
    /// <para>Master data enum: the state of a login bonus stamp.</para>
    /// </summary>
    public enum LoginBonusStatus
    {
        LOCK = 1,
        CURRENT = 2,
        COLLECTED = 3,
        Receive = 4,
        Received = 5,
    }
}
