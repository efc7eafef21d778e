namespace Penguin.DM.Dbapi
{
    /// <summary>
    /// <para>Master data enum: the kinds of loading tip.</para>
    /// </summary>
    public enum TipType
    {
        Normal = 1,
    }
}
