namespace Penguin.DM.Dbapi
{
    /// <summary>
    /// <para>Master data enum: the kinds of push notification.</para>
    /// </summary>
    public enum PushNotificationType
    {
        Birthday = 1,
        Comeback = 2,
        PlayMemorial = 3,
        Anniversary = 4,
        Event = 5,
    }
}
