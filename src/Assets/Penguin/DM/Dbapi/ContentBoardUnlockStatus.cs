namespace Penguin.DM.Dbapi
{
    /// <summary>
    /// <para>Master data enum: the unlock state of a content board cell.</para>
    /// </summary>
    public enum ContentBoardUnlockStatus
    {
        Locked = 1,
        Unlockable = 2,
        Unlocked = 3,
    }
}
