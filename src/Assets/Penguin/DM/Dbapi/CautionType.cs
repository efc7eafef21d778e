namespace Penguin.DM.Dbapi
{
    /// <summary>
    /// <para>Master data enum: the kinds of caution the server sends.</para>
    /// </summary>
    public enum CautionType
    {
        Warning = 1,
        Ban = 2,
    }
}
