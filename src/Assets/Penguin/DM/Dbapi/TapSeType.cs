namespace Penguin.DM.Dbapi
{
    /// <summary>
    /// <para>Master data enum: the sets of tap sound.</para>
    /// </summary>
    public enum TapSeType
    {
    }
}
