namespace Penguin.DM.Dbapi
{
    /// <summary>
    /// <para>Master data enum: where a notice leads.</para>
    /// </summary>
    public enum NoticeDestination
    {
        Shop = 1,
        Gacha = 2,
        Event = 3,
        LiveCampaign = 4,
    }
}
