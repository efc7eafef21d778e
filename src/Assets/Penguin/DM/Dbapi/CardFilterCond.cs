namespace Penguin.DM.Dbapi
{
    /// <summary>
    /// <para>Master data enum: the conditions of the card filter.</para>
    /// </summary>
    public enum CardFilterCond
    {
        All = 1,
        Acquired = 2,
        NotCompleted = 3,
        InDeck = 4,
        Attribute1 = 5,
        Attribute2 = 6,
        Attribute3 = 7,
    }
}
