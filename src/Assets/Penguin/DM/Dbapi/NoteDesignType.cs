namespace Penguin.DM.Dbapi
{
    /// <summary>
    /// <para>The note designs of the live; the name is a folder of the note prefabs (Constant.NoteDesignTypeDefault is 0).</para>
    /// </summary>
    public enum NoteDesignType
    {
        Default = 0,
        Design1 = 1,
        Design2 = 2,
    }
}
