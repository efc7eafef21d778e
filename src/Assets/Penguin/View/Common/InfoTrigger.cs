/*
 * Routes an info trigger to the dialog that presents it. ShowInfoTrigger tests the trigger against
 * each known info type in turn with an as-cast. On the first match it stores the object in a new
 * Jackpot.Memory under InfoTriggerDialogItemBase.InfoParamKey, opens the matching dialog item type
 * with that memory and the caller's callbacks, and returns. Most branches use CommonOpen, a few
 * pass an explicit prefab path to Open, and review induction hands off to its own item without a
 * memory. A trigger that matches nothing, including null, opens no dialog and only invokes
 * onClose.
 */
using System;
using Penguin.DM.Dbapi;
using static Penguin.DM.InfoTriggerDM;
using Penguin.View.Common.Dialog;
using Penguin.View.InfoTrigger;

namespace Penguin.View.Common {
    public static class InfoTrigger {
        /// <summary>
        /// At most one branch runs per call. Because as also succeeds for subclasses, the order of
        /// the checks decides which dialog opens if one info type derives from another: the earlier
        /// check wins. onOpen and onClose are only passed on, never called here, except onClose at
        /// the end when nothing matched.
        /// </summary>
        public static void ShowInfoTrigger(IInfoTrigger trigger, Action onOpen, Action onClose)
        {
            // A null trigger fails every cast below and reaches the fallback at the end.
            LoveLevelUpInfo loveLevelUpInfo = trigger as LoveLevelUpInfo;
            if (loveLevelUpInfo != null) {
                // Each branch builds its own Memory, so no parameters from an earlier dialog are
                // carried into this one.
                Jackpot.Memory memory = new Jackpot.Memory();
                // The type argument matches the cast type, so the value is stored as
                // LoveLevelUpInfo rather than as IInfoTrigger.
                memory.Set<LoveLevelUpInfo>(InfoTriggerDialogItemBase.InfoParamKey, loveLevelUpInfo);
                // CommonOpen is given no asset path; only the type argument picks the dialog item.
                InfoTriggerDialog.CommonOpen<LoveLevelUpDialogItem>(memory, onOpen, onClose);
                return;
            }

            LoveLevelStageChangeInfo loveLevelstageChangeInfo = trigger as LoveLevelStageChangeInfo;
            if (loveLevelstageChangeInfo != null) {
                Jackpot.Memory memory = new Jackpot.Memory();
                memory.Set<LoveLevelStageChangeInfo>(InfoTriggerDialogItemBase.InfoParamKey, loveLevelstageChangeInfo);
                InfoTriggerDialog.CommonOpen<LoveLevelStageChangeDialogItem>(memory, onOpen, onClose);
                return;
            }

            FriendShipRankStageChangeInfo friendShipRankStageChangeInfo = trigger as FriendShipRankStageChangeInfo;
            if (friendShipRankStageChangeInfo != null) {
                Jackpot.Memory memory = new Jackpot.Memory();
                memory.Set<FriendShipRankStageChangeInfo>(InfoTriggerDialogItemBase.InfoParamKey, friendShipRankStageChangeInfo);
                InfoTriggerDialog.CommonOpen<FriendShipRankStageChangeDialogItem>(memory, onOpen, onClose);
                return;
            }

            // User rank-up follows the same store-then-CommonOpen pattern as the love and
            // friendship branches above.
            UserRankUpInfo userRankUpInfo = trigger as UserRankUpInfo;
            if (userRankUpInfo != null) {
                Jackpot.Memory memory = new Jackpot.Memory();
                memory.Set<UserRankUpInfo>(InfoTriggerDialogItemBase.InfoParamKey, userRankUpInfo);
                InfoTriggerDialog.CommonOpen<UserRankUpDialogItem>(memory, onOpen, onClose);
                return;
            }

            StillTotalRewardInfo stillTotalRewardInfo = trigger as StillTotalRewardInfo;
            if (stillTotalRewardInfo != null) {
                Jackpot.Memory memory = new Jackpot.Memory();
                memory.Set<StillTotalRewardInfo>(InfoTriggerDialogItemBase.InfoParamKey, stillTotalRewardInfo);
                InfoTriggerDialog.CommonOpen<StillTotalRewardDialogItem>(memory, onOpen, onClose);
                return;
            }

            LiveMusicUnLockInfo liveMusicUnLockInfo = trigger as LiveMusicUnLockInfo;
            if (liveMusicUnLockInfo != null) {
                Jackpot.Memory memory = new Jackpot.Memory();
                memory.Set<LiveMusicUnLockInfo>(InfoTriggerDialogItemBase.InfoParamKey, liveMusicUnLockInfo);
                InfoTriggerDialog.CommonOpen<LiveMusicUnlockDialogItem>(memory, onOpen, onClose);
                return;
            }

            MainStoryChapterUnLockInfo mainStoryChapterUnLockInfo = trigger as MainStoryChapterUnLockInfo;
            if (mainStoryChapterUnLockInfo != null) {
                Jackpot.Memory memory = new Jackpot.Memory();
                memory.Set<MainStoryChapterUnLockInfo>(InfoTriggerDialogItemBase.InfoParamKey, mainStoryChapterUnLockInfo);
                InfoTriggerDialog.CommonOpen<StoryMainUnlockDialogItem>(memory, onOpen, onClose);
                return;
            }

            // The pairing here does not follow the names: mission reward info opens
            // OptionalTutorialClearDialogItem.
            MissionRewardInfo missionRewardInfo = trigger as MissionRewardInfo;
            if (missionRewardInfo != null) {
                Jackpot.Memory memory = new Jackpot.Memory();
                memory.Set<MissionRewardInfo>(InfoTriggerDialogItemBase.InfoParamKey, missionRewardInfo);
                InfoTriggerDialog.CommonOpen<OptionalTutorialClearDialogItem>(memory, onOpen, onClose);
                return;
            }

            SuitUnLockInfo suitUnLockInfo = trigger as SuitUnLockInfo;
            if (suitUnLockInfo != null) {
                Jackpot.Memory memory = new Jackpot.Memory();
                memory.Set<SuitUnLockInfo>(InfoTriggerDialogItemBase.InfoParamKey, suitUnLockInfo);
                InfoTriggerDialog.CommonOpen<SuitUnlockDialogItem>(memory, onOpen, onClose);
                return;
            }

            // Suit bundles are a separate type from single suits and open their own item.
            SuitBundleUnLockInfo suitBundleUnLockInfo = trigger as SuitBundleUnLockInfo;
            if (suitBundleUnLockInfo != null) {
                Jackpot.Memory memory = new Jackpot.Memory();
                memory.Set<SuitBundleUnLockInfo>(InfoTriggerDialogItemBase.InfoParamKey, suitBundleUnLockInfo);
                InfoTriggerDialog.CommonOpen<SuitBundleUnlockDialogItem>(memory, onOpen, onClose);
                return;
            }

            HomeVoiceMotionSetUnLockInfo homeVoiceMotionSetUnLockInfo = trigger as HomeVoiceMotionSetUnLockInfo;
            if (homeVoiceMotionSetUnLockInfo != null) {
                Jackpot.Memory memory = new Jackpot.Memory();
                memory.Set<HomeVoiceMotionSetUnLockInfo>(InfoTriggerDialogItemBase.InfoParamKey, homeVoiceMotionSetUnLockInfo);
                InfoTriggerDialog.CommonOpen<HomeVoiceMotionSetUnlockDialogItem>(memory, onOpen, onClose);
                return;
            }

            SideStoryUnLockInfo sideStoryUnLockInfo = trigger as SideStoryUnLockInfo;
            if (sideStoryUnLockInfo != null) {
                Jackpot.Memory memory = new Jackpot.Memory();
                memory.Set<SideStoryUnLockInfo>(InfoTriggerDialogItemBase.InfoParamKey, sideStoryUnLockInfo);
                InfoTriggerDialog.CommonOpen<StorySideUnlockDialogItem>(memory, onOpen, onClose);
                return;
            }

            // Side stories and side story bundles are likewise separate types with separate items.
            SideStoryBundleUnLockInfo sideStoryBundleUnLockInfo = trigger as SideStoryBundleUnLockInfo;
            if (sideStoryBundleUnLockInfo != null) {
                Jackpot.Memory memory = new Jackpot.Memory();
                memory.Set<SideStoryBundleUnLockInfo>(InfoTriggerDialogItemBase.InfoParamKey, sideStoryBundleUnLockInfo);
                InfoTriggerDialog.CommonOpen<StorySideBundleUnlockDialogItem>(memory, onOpen, onClose);
                return;
            }

            StoryFirstReadRewardInfo storyFirstReadRewardInfo = trigger as StoryFirstReadRewardInfo;
            if (storyFirstReadRewardInfo != null) {
                Jackpot.Memory memory = new Jackpot.Memory();
                memory.Set<StoryFirstReadRewardInfo>(InfoTriggerDialogItemBase.InfoParamKey, storyFirstReadRewardInfo);
                InfoTriggerDialog.CommonOpen<StoryFirstReadRewardDialogItem>(memory, onOpen, onClose);
                return;
            }

            // The login-bonus reward kinds below each open a different item; only the event kind
            // picks its prefab path itself.
            DailyLoginBonusReward dailyLoginBonusReward = trigger as DailyLoginBonusReward;
            if (dailyLoginBonusReward != null) {
                Jackpot.Memory memory = new Jackpot.Memory();
                memory.Set<DailyLoginBonusReward>(InfoTriggerDialogItemBase.InfoParamKey, dailyLoginBonusReward);
                InfoTriggerDialog.CommonOpen<DailyLoginBonusRewardDialogItem>(memory, onOpen, onClose);
                return;
            }

            EventLoginBonusReward eventLoginBonusReward = trigger as EventLoginBonusReward;
            if (eventLoginBonusReward != null) {
                Jackpot.Memory memory = new Jackpot.Memory();
                memory.Set<EventLoginBonusReward>(InfoTriggerDialogItemBase.InfoParamKey, eventLoginBonusReward);

                // Unlike CommonOpen, Open is given the prefab path explicitly, here
                // AssetPath.EventLoginBonusDialogItemPath.
                InfoTriggerDialog.Open<EventLoginBonusDialogItem>(AssetPath.EventLoginBonusDialogItemPath, memory, onOpen, onClose);
                return;
            }
            
            // Event login bonuses without stamps are their own type and go through CommonOpen, not
            // the path-based Open just above.
            NoStampEventLoginBonusReward noStampEventLoginBonusReward = trigger as NoStampEventLoginBonusReward;
            if (noStampEventLoginBonusReward != null) {
                Jackpot.Memory memory = new Jackpot.Memory();
                memory.Set<NoStampEventLoginBonusReward>(InfoTriggerDialogItemBase.InfoParamKey, noStampEventLoginBonusReward);
                InfoTriggerDialog.CommonOpen<NoStampEventLoginBonusRewardDialogItem>(memory, onOpen, onClose);
                return;
            }

            MemorialLoginBonusReward memorialLoginBonusReward = trigger as MemorialLoginBonusReward;
            if (memorialLoginBonusReward != null) {
                Jackpot.Memory memory = new Jackpot.Memory();
                memory.Set<MemorialLoginBonusReward>(InfoTriggerDialogItemBase.InfoParamKey, memorialLoginBonusReward);
                InfoTriggerDialog.CommonOpen<MemorialLoginBonusRewardDialogItem>(memory, onOpen, onClose);
                return;
            }

            //ユーザーの誕生日情報
            UserBirthday userBirthday = trigger as UserBirthday;
            if (userBirthday != null) {
                Jackpot.Memory memory = new Jackpot.Memory();
                memory.Set<UserBirthday>(InfoTriggerDialogItemBase.InfoParamKey, userBirthday);
                // The birthday branches also use the path-based Open, each with its own AssetPath
                // entry.
                string itemPath = AssetPath.InfoTriggerUserBirthdayDialogItemPath;
                InfoTriggerDialog.Open<UserBirthdayDialogItem>(itemPath, memory, onOpen, onClose);
                return;
            }

            //アイドルの誕生日情報
            IdolBirthday idolBirthday = trigger as IdolBirthday;
            if (idolBirthday != null) {
                Jackpot.Memory memory = new Jackpot.Memory();
                memory.Set<IdolBirthday>(InfoTriggerDialogItemBase.InfoParamKey, idolBirthday);
                // Idol birthdays get their own prefab path, separate from the user birthday one
                // above.
                string itemPath = AssetPath.InfoTriggerIdolBirthdayDialogItemPath;
                InfoTriggerDialog.Open<IdolBirthdayDialogItem>(itemPath, memory, onOpen, onClose);
                return;
            }
            
            //レビュー誘導
            ReviewInduction reviewInduction = trigger as ReviewInduction;
            if (reviewInduction != null) {
                // The only branch that builds no Memory: the info object goes straight to
                // ReviewInductionDialogItem, which chooses between suspending and opening; whether
                // onOpen and onClose fire is left to that method.
                ReviewInductionDialogItem.SuspendOrOpen(reviewInduction, onOpen, onClose);
                return;
            }
            
			// The marathon event branches (mission clear, event clear, item and story point
			// rewards) all use CommonOpen, each with its own dialog item type.
			EventMarathonMissionClearInfo eventMarathonMissionClearInfo = trigger as EventMarathonMissionClearInfo;
			if(eventMarathonMissionClearInfo != null)
			{
                Jackpot.Memory memory = new Jackpot.Memory();
                memory.Set<EventMarathonMissionClearInfo>(InfoTriggerDialogItemBase.InfoParamKey, eventMarathonMissionClearInfo);
                InfoTriggerDialog.CommonOpen<EventMarathonMissionClearDialogItem>(memory, onOpen, onClose);
                return;
			}
			
			EventMarathonClearInfo eventMarathonClearInfo = trigger as EventMarathonClearInfo;
			if(eventMarathonClearInfo != null)
			{
                Jackpot.Memory memory = new Jackpot.Memory();
                memory.Set<EventMarathonClearInfo>(InfoTriggerDialogItemBase.InfoParamKey, eventMarathonClearInfo);
                InfoTriggerDialog.CommonOpen<EventMarathonClearDialogItem>(memory, onOpen, onClose);
                return;
			}
			
			EventMarathonPointRewardItemInfo eventMarathonPointRewardItemInfo = trigger as EventMarathonPointRewardItemInfo;
			if(eventMarathonPointRewardItemInfo != null)
			{
                Jackpot.Memory memory = new Jackpot.Memory();
                memory.Set<EventMarathonPointRewardItemInfo>(InfoTriggerDialogItemBase.InfoParamKey, eventMarathonPointRewardItemInfo);
                InfoTriggerDialog.CommonOpen<EventMarathonPointRewardItemDialogItem>(memory, onOpen, onClose);
                return;
			}
			
			EventMarathonPointRewardStoryInfo eventMarathonPointRewardStoryInfo = trigger as EventMarathonPointRewardStoryInfo;
			if(eventMarathonPointRewardStoryInfo != null)
			{
                Jackpot.Memory memory = new Jackpot.Memory();
                memory.Set<EventMarathonPointRewardStoryInfo>(InfoTriggerDialogItemBase.InfoParamKey, eventMarathonPointRewardStoryInfo);
                InfoTriggerDialog.CommonOpen<EventMarathonPointRewardStoryDialogItem>(memory, onOpen, onClose);
                return;
			}
			
			// Background image unlock is the last recognised type; anything that fails this check
			// falls through to the close callback.
			BackgroundImageUnlockInfo backgroundImageUnlockInfo = trigger as BackgroundImageUnlockInfo;
			if(backgroundImageUnlockInfo != null)
			{
                Jackpot.Memory memory = new Jackpot.Memory();
                memory.Set<BackgroundImageUnlockInfo>(InfoTriggerDialogItemBase.InfoParamKey, backgroundImageUnlockInfo);
                InfoTriggerDialog.CommonOpen<BackgroundUnlockDialogItem>(memory, onOpen, onClose);
                return;
			}

            //ここまで到達していれば、表示していないinfoTriggerTypeなので無視
            if (onClose != null) {
                // onClose still fires for an ignored trigger, so the caller's close handling runs
                // whether or not a dialog appeared; onOpen is never called on this path, and a
                // null onClose is skipped.
                onClose.Invoke();
            }
        }
}
}
