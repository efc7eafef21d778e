namespace Penguin.DM.Dbapi
{
    /// <summary>
    /// <para>Master data enum: the modes of the deck select.</para>
    /// </summary>
    public enum DeckMode
    {
        None = 1,
        EditMode = 2,
        RecommendMode = 3,
    }
}
