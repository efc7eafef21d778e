namespace Penguin.DM.Dbapi
{
    /// <summary>
    /// <para>Master data enum: the purposes of a verify code.</para>
    /// </summary>
    public enum VerifyCodeType
    {
        Register = 1,
        Resetpass = 2,
    }
}
