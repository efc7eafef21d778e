namespace Penguin.DM.Dbapi
{
    /// <summary>
    /// <para>Master data enum: the kinds of medal.</para>
    /// </summary>
    public enum MedalType
    {
        Silver = 1,
        Gold = 2,
        Premier = 3,
    }
}
