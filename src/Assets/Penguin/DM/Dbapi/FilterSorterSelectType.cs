namespace Penguin.DM.Dbapi
{
    /// <summary>
    /// <para>Master data enum: how the options of a filter group are chosen.</para>
    /// </summary>
    public enum FilterSorterSelectType
    {
        Unique = 1,
        Multiple = 2,
    }
}
