namespace Penguin.DM.Dbapi
{
    /// <summary>
    /// <para>Master data enum: the kind of a live clear reward.</para>
    /// </summary>
    public enum LiveClearRewardType
    {
    }
}
