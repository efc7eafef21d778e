namespace Penguin.DM.Dbapi
{
    /// <summary>
    /// <para>Master data enum: the kinds of mission.</para>
    /// </summary>
    public enum MissionType
    {
    }
}
