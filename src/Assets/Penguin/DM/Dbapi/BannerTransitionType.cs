namespace Penguin.DM.Dbapi
{
    /// <summary>
    /// <para>Master data enum: where a banner leads.</para>
    /// </summary>
    public enum BannerTransitionType
    {
        Url = 1,
        StoryTop = 2,
        CardTop = 3,
        LiveSelect = 4,
        LiveCampaign = 5,
        EventTop = 6,
        Gacha = 7,
        ShopDialog = 8,
        NoticeDialog = 9,
    }
}
