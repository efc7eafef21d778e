namespace Penguin.DM.Dbapi
{
    /// <summary>
    /// <para>Master data enum: the actions of a finger on a note.</para>
    /// </summary>
    public enum LiveUserActionType
    {
        Press = 1,
        Hold = 2,
        Release = 3,
    }
}
