namespace Penguin.DM.Dbapi
{
    /// <summary>
    /// <para>Master data enum: the error codes that the server answers with.</para>
    /// <para>A code's name is the key of its message (tag "lt", as RedeemCodePanel and KcAccount read it).</para>
    /// </summary>
    public enum ErrorCode
    {
        ErrorLoginUserNotExist = 1001,
        ErrorLoginUserOrPassIncorrect = 1002,
        ErrorRegisterUserExist = 1003,
        ErrorVerifyCodeError = 1004,
        ErrorActiveCodeCodeNotExist = 1005,
        ErrorLinkThirdPlatformAccountAlreadyLinked = 1006,
        ErrorInvaildRedeemCode = 2001,
        ErrorRedeemCodeHasUsed = 2002,
    }
}
