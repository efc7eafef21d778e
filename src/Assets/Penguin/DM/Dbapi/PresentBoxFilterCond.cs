namespace Penguin.DM.Dbapi
{
    /// <summary>
    /// <para>Master data enum: the conditions of the present box filter.</para>
    /// </summary>
    public enum PresentBoxFilterCond
    {
        All = 1,
        Card = 2,
        LivePoint = 3,
        SnsCoin = 4,
        Other = 5,
    }
}
