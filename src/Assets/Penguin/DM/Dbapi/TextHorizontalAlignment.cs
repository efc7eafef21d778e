namespace Penguin.DM.Dbapi
{
    /// <summary>
    /// <para>Master data enum: the horizontal alignment of a text.</para>
    /// </summary>
    public enum TextHorizontalAlignment
    {
        Left = 1,
        Center = 2,
        Right = 3,
    }
}
