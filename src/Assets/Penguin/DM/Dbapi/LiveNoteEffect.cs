namespace Penguin.DM.Dbapi
{
    /// <summary>
    /// <para>Master data enum: the effect of a live note.</para>
    /// </summary>
    public enum LiveNoteEffect
    {
    }
}
