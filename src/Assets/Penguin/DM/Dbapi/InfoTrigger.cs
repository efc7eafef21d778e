namespace Penguin.DM.Dbapi
{
    /// <summary>
    /// <para>Master data enum: the events that open an info dialog.</para>
    /// </summary>
    public enum InfoTrigger
    {
        BackgroundImageUnlock = 1,
        DailyLoginBonusReward = 2,
        EventLoginBonusReward = 3,
        EventMarathonClear = 4,
        EventMarathonMissionClear = 5,
        EventMarathonPointRewardItem = 6,
        EventMarathonPointRewardStory = 7,
        FriendshipLevelUp = 8,
        HomeVoiceMotionUnlock = 9,
        IdolBirthday = 10,
        LivePermanentUnlock = 11,
        LoveLevelStageUp = 12,
        LoveLevelUp = 13,
        MemorialLoginBonusReward = 14,
        MissionReward = 15,
        ReviewInduction = 16,
        StillImageTotalReward = 17,
        StoryFirstReadReward = 18,
        StoryMainChapterUnlock = 19,
        StorySideBundleUnlock = 20,
        StorySideUnlock = 21,
        SuitBundleUnlock = 22,
        SuitUnlock = 23,
        UserBirthday = 24,
        UserLevelUp = 25,
    }
}
