namespace Penguin.DM.Dbapi
{
    /// <summary>
    /// <para>Master data enum: the platforms.</para>
    /// </summary>
    public enum Platform
    {
        All = 1,
        Apple = 2,
        Google = 3,
    }
}
