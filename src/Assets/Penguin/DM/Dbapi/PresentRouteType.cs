namespace Penguin.DM.Dbapi
{
    /// <summary>
    /// <para>Master data enum: the routes by which a present comes.</para>
    /// </summary>
    public enum PresentRouteType
    {
        AdminPresent = 1,
        Debug = 2,
        LoginBonus = 3,
        SpecialLoginBonus = 4,
        MemorialLoginBonus = 5,
        IdolBirthdayBonus = 6,
        UserBirthdayBonus = 7,
        Gacha = 8,
        ShopBonus = 9,
        Mission = 10,
        StoryMain = 11,
        StorySide = 12,
        StoryEventMarathon = 13,
        LiveAchievementReward = 14,
        MaxLevelReward = 15,
        StillAcquisitionReward = 16,
        EventMarathonPointReward = 17,
        EventMarathonRankingReward = 18,
        EventMarathonMissionReward = 19,
    }
}
