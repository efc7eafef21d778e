namespace Penguin.DM.Dbapi
{
    /// <summary>
    /// <para>Master data enum: the attribute of a live and of a card.</para>
    /// </summary>
    public enum LiveAttribute
    {
        Attribute1 = 1,
        Attribute2 = 2,
        Attribute3 = 3,
    }
}
