namespace Penguin.DM.Dbapi
{
    /// <summary>
    /// <para>Master data enum: the third-party sign-in platforms.</para>
    /// </summary>
    public enum ThirdPlatformType
    {
        Default = 1,
        Weixin = 2,
        Weibo = 3,
        Ralnenex = 4,
    }
}
