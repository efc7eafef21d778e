namespace Penguin.DM.Dbapi
{
    /// <summary>
    /// <para>Master data enum: the scenes that show a guide.</para>
    /// </summary>
    public enum GuideScene
    {
        None = 2,
        // the names the views pass for "the guides of the sub-scene, none in particular" (GuideSceneDM.GetDialogInfo)
        Undefined = None,
        NONE = None,
        Current = None,
        BeginnerMissionAllClear = 5,
        BeginnerMissionEasyLiveCClear = 6,
        BeginnerMissionIdolTouchZoom = 7,
        BeginnerMissionLiveUnlock = 8,
        BeginnerMissionLoveLevel3 = 9,
        BeginnerMissionSideStoryUnlock = 10,
        BeginnerMissionStoryUnlock2 = 11,
        CardGradeupFirstVisit = 12,
        ContentUnlockFirstVisit = 13,
        ContentUnlockNotEnoughResource = 14,
        CoreLive = 15,
        EventTopFistVisit = 16,
        FrendshopFirstVisit = 17,
        HomeCardDuplicated = 18,
        HomeFirstVisit = 19,
        HomeFriendship = 20,
        HomeLoveLevel = 21,
        IdolSelectCardFirstVisit = 22,
        IdolTopFistVisit = 23,
        LiveDeckSelectAutoPlay = 24,
        LiveDeckSelectConsumeLivePoint = 25,
        LiveMusicSelectCampaignFirstVisit = 26,
        LiveMusicSelectFirstEScore = 27,
        MainPlayCardLevelUp = 28,
        MainPlayCardLevelUpResult = 29,
        MainPlayGachaResult = 30,
        MainPlayGachaTop = 31,
        MainPlayHomeTutorialStart = 32,
        MainPlayLiveDeckSelect = 33,
        MainPlayLiveMusicSelect = 34,
        MainPlayLiveResultCardExperience = 35,
        MainPlayLiveResultLoveLevelUp = 36,
        MainPlayLiveResultUserReward = 37,
        MainPlayLiveSupporterSelect = 38,
        MainPlayStoryMainPoint = 39,
        MainPlaySummary = 40,
        MedalExchangeFirstVisit = 41,
        // the guide the UserReward sub-scene asks for by its own name: its main-play guide (GuideSceneDM.IsDisplay
        // knows every guide the user can have, and this is the one of UserReward)
        UserReward = MainPlayLiveResultUserReward,
    }
}
