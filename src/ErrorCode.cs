namespace Penguin.DM.Dbapi
{
    /// <summary>
    /// <para>Master data enum: the error codes that the server answers with.</para>
    /// <para>KcAccount shows each by its name, the "lt" text of that name.</para>
    /// </summary>
    public enum ErrorCode
    {
        ErrorLoginUserNotExist = 1001,
        ErrorLoginUserOrPassIncorrect = 1002,
        ErrorRegisterUserExist = 1003,
        ErrorVerifyCodeError = 1004,
        ErrorActiveCodeCodeNotExist = 1005,
        ErrorLinkThirdPlatformAccountAlreadyLinked = 1006,
    }
}
