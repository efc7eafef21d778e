namespace Penguin.DM.Dbapi
{
    /// <summary>
    /// <para>Master data enum: the order of a sort.</para>
    /// </summary>
    public enum SortOrder
    {
        Asc = 1,
        Desc = 2,
    }
}
