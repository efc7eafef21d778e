namespace Penguin.DM.Dbapi
{
    /// <summary>
    /// <para>Master data enum: the error codes that the server answers with.</para>
    /// <para>A code's name is the key of its message (tag "lt", as RedeemCodePanel and KcAccount read it).</para>
    /// </summary>
    public enum ErrorCode
    {
        ErrorInvaildRedeemCode = 2001,
        ErrorRedeemCodeHasUsed = 2002,
    }
}
