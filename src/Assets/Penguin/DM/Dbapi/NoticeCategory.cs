namespace Penguin.DM.Dbapi
{
    /// <summary>
    /// <para>Master data enum: the categories of notice.</para>
    /// </summary>
    public enum NoticeCategory
    {
        Info = 1,
        Update = 2,
        Bug = 3,
    }
}
