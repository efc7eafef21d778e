namespace Penguin.DM.Dbapi
{
    /// <summary>
    /// <para>Master data enum: the groups the idols belong to.</para>
    /// </summary>
    public enum IdolGroup
    {
        Group1 = 1,
        Group2 = 2,
    }
}
