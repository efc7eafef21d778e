/*
 * Detects what changed between a snapshot of the user model taken before an update and the current
 * State.Inst.UserModel, and queues integer ids per info trigger kind for later display.
 * SetInfoTrigger walks the InfoTriggerSettingMaster rows and hands each kind to a detector that
 * compares the two models. The detector then passes its new ids to SaveValuesAppend, which merges
 * them with the stored string and writes the result back through SaveValuesOverwrite. Values are
 * kept as Delimiter-joined strings: three kinds live in PeLocalStorage and the rest in the
 * State.Inst.InfoTriggerState dictionary. GetValues reads a queue back in ascending order, or
 * builds it from HomeState for the login bonus and birthday kinds, and DeleteValues removes its
 * smallest entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Penguin.DM.Dbapi;
using SelmeVel;
using SelmeVel.Structure;
using Penguin.DM;

namespace Penguin.DM.SelmeVelDM
{
    public class InfoTriggerCoreDM
    {
        public static readonly string LocalStorageKeyPrefix = "InfoTrigger_{0}";

        /// <summary>
        /// Separates the integers in every stored string; Join in SaveValuesOverwrite and Split in
        /// GetValues and SaveValuesAppend must agree, so changing it makes strings saved earlier
        /// unreadable.
        /// </summary>
        public static readonly char Delimiter = ':';

        /// <summary>
        /// UserLevelUp values pack three numbers as level * 1,000,000 + after * 1000 + before, so
        /// both live point figures must stay below 1000 to decode. Example: level 12, after 150,
        /// before 30 gives 12,150,030. Levels of 2147 and above can overflow int.
        /// </summary>
        public static readonly int LevelCoefficient = 1000000;

        public static readonly int CurrentLivepointCoefficient = 1000;

        /// <summary>
        /// Love level and stage values pack as number * 1000 + idolId, so idol ids must stay below
        /// 1000. Example: idol 25 reaching love level 7 gives 7025.
        /// </summary>
        public static readonly int CurrentLoveLevelCoefficient = 1000;

        /// <summary>
        /// First-read values pack as type * 10,000,000 + id, with type 1 for main, 2 for side and 3
        /// for event marathon stories. Example: side story 123 gives 20,000,123.
        /// </summary>
        public static readonly int StoryTypeCoefficient = 10000000;

        /// <summary>
        /// Must run after State.Inst.UserModel holds the updated model, because every detector
        /// reads the current state there and the old state from beforeUserModel. Dispatch follows
        /// the master rows, so a kind with no row gets no detection, and a kind listed twice
        /// appends its values twice.
        /// </summary>
        public static void SetInfoTrigger(UserModel beforeUserModel)
        {
            foreach (InfoTriggerSettingMaster.Row setting in InfoTriggerSettingMaster.Select(String.Empty))
            {
                switch (setting.InfoTrigger)
                {
                    case Dbapi.InfoTrigger.LoveLevelUp:
                        SetInfoTriggerLoveLevel(beforeUserModel, setting);
                        break;

                    // Filled by SetInfoTriggerLoveLevel. If the LoveLevelUp row is missing,
                    // stage-ups are not recorded either.
                    case Dbapi.InfoTrigger.LoveLevelStageUp:
                        break;

                    case Dbapi.InfoTrigger.FriendshipLevelUp:
                        SetInfoTriggerFriendshipLevel(beforeUserModel, setting);
                        break;

                    case Dbapi.InfoTrigger.UserLevelUp:
                        SetInfoTriggerUserLevel(beforeUserModel, setting);
                        break;

                    case Dbapi.InfoTrigger.StillImageTotalReward:
                        SetInfoTriggerStillImageTotalReward(beforeUserModel, setting);
                        break;

                    case Dbapi.InfoTrigger.LivePermanentUnlock:
                        SetInfoTriggerLive(beforeUserModel, setting);
                        break;

                    case Dbapi.InfoTrigger.StoryMainChapterUnlock:
                        SetInfoTriggerStoryMainChapter(beforeUserModel, setting);
                        break;

                    case Dbapi.InfoTrigger.MissionReward:
                        SetInfoTriggerMission(beforeUserModel, setting);
                        break;

                    case Dbapi.InfoTrigger.SuitUnlock:
                        SetInfoTriggerSuit(beforeUserModel, setting);
                        break;
                    // Filled by SetInfoTriggerSuit when a card's content flow stage jumps by more
                    // than one.
                    case Dbapi.InfoTrigger.SuitBundleUnlock:
                        break;
                    case Dbapi.InfoTrigger.HomeVoiceMotionUnlock:
                        SetInfoTriggerHomeVoiceMotionSet(beforeUserModel, setting);
                        break;
                    case Dbapi.InfoTrigger.StorySideUnlock:
                        SetInfoTriggerStorySide(beforeUserModel, setting);
                        break;

                    // Filled by SetInfoTriggerStorySide with side story master ids.
                    case Dbapi.InfoTrigger.StorySideBundleUnlock:
                        break;

                    case Dbapi.InfoTrigger.StoryFirstReadReward:
                        SetInfoTriggerStoryFirstReadReward(beforeUserModel, setting);
                        break;

                    // ログインボース発見時の処理はHomeUiDMへ移行
                    case Dbapi.InfoTrigger.EventLoginBonusReward:
                    // Nothing is stored for these five kinds here; GetValues builds their values
                    // from State.Inst.HomeState on each call.
                    case Dbapi.InfoTrigger.DailyLoginBonusReward:
                    case Dbapi.InfoTrigger.MemorialLoginBonusReward:
                    case Dbapi.InfoTrigger.UserBirthday:
                    case Dbapi.InfoTrigger.IdolBirthday:
                        break;

                    case Dbapi.InfoTrigger.EventMarathonMissionClear:
                        SetInfoTriggerEventMarathonMissionClear(beforeUserModel, setting);
                        break;

                    case Dbapi.InfoTrigger.EventMarathonClear:
                        SetInfoTriggerEventMarathonClear(beforeUserModel, setting);
                        break;

                    case Dbapi.InfoTrigger.EventMarathonPointRewardItem:
                        SetInfoTriggerEventMarathonPointReward(beforeUserModel, setting);
                        break;
                        
                    // Filled by SetInfoTriggerEventMarathonPointReward together with the item
                    // rewards.
                    case Dbapi.InfoTrigger.EventMarathonPointRewardStory:
                        break;

                    case Dbapi.InfoTrigger.ReviewInduction:
                        SetInfoTriggerReviewInduction(beforeUserModel, setting);
                        break;

                    case Dbapi.InfoTrigger.BackgroundImageUnlock:
                        SetInfoTriggerBackgroundImage(beforeUserModel, setting);
                        break;
                }
            }
        }

        /// <summary>
        /// Returns a kind's queued values in ascending order, or an empty list when nothing is
        /// queued. The five HomeState kinds return early from computed data, so single has no
        /// effect on them. For stored kinds, single trims the list to its smallest value.
        /// </summary>
        public static List<int> GetValues(InfoTriggerSettingMaster.Row setting, bool single = false)
        {
            string valueStr;

            if (setting.InfoTrigger == Dbapi.InfoTrigger.DailyLoginBonusReward)
            {
                if (State.Inst.HomeState != null &&
                    State.Inst.HomeState.LoginBonus != null)
                {
                    // The 0 only marks that a daily bonus is present; an empty list means there is
                    // none.
                    return new List<int>() { 0 };
                }
                else
                {
                    return new List<int>();
                }
            }
            else if (setting.InfoTrigger == Dbapi.InfoTrigger.MemorialLoginBonusReward)
            {
                if (State.Inst.HomeState != null &&
                    State.Inst.HomeState.MemorialLoginBonus != null)
                {
                    return new List<int>() { 0 };
                }
                else
                {
                    return new List<int>();
                }
            }
            else if (setting.InfoTrigger == Dbapi.InfoTrigger.EventLoginBonusReward)
            {
                List<int> tmp = new List<int>();

                if (State.Inst.HomeState != null &&
                    State.Inst.HomeState.SpecialLoginBonus != null)
                {
                    // The stamp-type bonuses collapse into one leading 0, followed by the ids of
                    // the other bonuses in ascending order. Example: bonuses {5, stamp}, {9}, {3}
                    // give [0, 3, 9].
                    if (State.Inst.HomeState.SpecialLoginBonus.Any(s => s.IsStamp == true))
                    {
                        tmp.Add(0);
                    }

                    var ids = State.Inst.HomeState.SpecialLoginBonus.Where(s => s.IsStamp == false).OrderBy(s => s.Id).Select(s => s.Id).ToList();
                    tmp.AddRange(ids);

                    return tmp;
                }
                else
                {
                    return new List<int>();
                }
            }
            else if (setting.InfoTrigger == Dbapi.InfoTrigger.UserBirthday)
            {
                if (State.Inst.HomeState != null &&
                    State.Inst.HomeState.UserBirthdayBonus != null)
                {
                    return new List<int>() { 0 };
                }
                else
                {
                    return new List<int>();
                }
            }
            else if (setting.InfoTrigger == Dbapi.InfoTrigger.IdolBirthday)
            {
                if (State.Inst.HomeState != null &&
                    State.Inst.HomeState.IdolBirthdayBonus != null)
                {
                    // Idol ids come back in HomeState order and are not sorted, unlike the stored
                    // kinds.
                    return State.Inst.HomeState.IdolBirthdayBonus.Select(row => row.IdolId).ToList();
                }
                else
                {
                    return new List<int>();
                }
            }
            else if (setting.InfoTrigger == Dbapi.InfoTrigger.LivePermanentUnlock)
            {
                // These three kinds are read from PeLocalStorage. SaveValuesOverwrite and
                // SaveValuesAppend must route the same three kinds the same way.
                valueStr = PeLocalStorage.InfoTriggerLivePermanentUnlock;
            }
            else if (setting.InfoTrigger == Dbapi.InfoTrigger.StoryMainChapterUnlock)
            {
                valueStr = PeLocalStorage.InfoTriggerStoryMainChapterUnlock;
            }
            else if (setting.InfoTrigger == Dbapi.InfoTrigger.MissionReward)
            {
                valueStr = PeLocalStorage.InfoTriggerMissionReward;
            }
            else
            {
                // When the dictionary has no entry, valueStr stays null, and the empty check below
                // treats that as no values.
                State.Inst.InfoTriggerState.TryGetValue(setting.InfoTrigger, out valueStr);
            }

            // 取得
            if (!String.IsNullOrEmpty(valueStr))
            {
                // Sorting is numeric, so "20:3" yields [3, 20]; duplicates are kept.
                List<int> values = valueStr.Split(Delimiter).Select(int.Parse).OrderBy(v => v).ToList();

                if (single)
                {
                    // A non-empty string always parses to at least one value, so this returns
                    // exactly the smallest one.
                    return values.Skip(0).Take(1).ToList();
                }
                else
                {
                    return values;
                }
            }
            else
            {
                return new List<int>();
            }
        }

		///一番上のアイテムを消す	
        public static void DeleteValues(InfoTriggerSettingMaster.Row setting)
        {
            // Removes the lowest-numbered value, because GetValues sorts ascending, and saves the
            // rest back in sorted order. Callers must only call this when a value is queued, since
            // RemoveAt(0) on an empty list throws ArgumentOutOfRangeException.
            var values = GetValues(setting);

            // 削除
            values.RemoveAt(0);
            // 保存
			SaveValuesOverwrite(values, setting);
        }

        /// <summary>
        /// Replaces the whole stored string for the kind. Example: [3, 20] becomes "3:20". An empty
        /// list stores an empty string, which GetValues reads as no values. For dictionary kinds
        /// the indexer adds or replaces the entry.
        /// </summary>
        public static void SaveValuesOverwrite(List<int> values, InfoTriggerSettingMaster.Row setting)
        {
            string valueStr = string.Join(Delimiter.ToString(), values.Select(r => r.ToString()).ToArray());

            if (setting.InfoTrigger == Dbapi.InfoTrigger.LivePermanentUnlock)
            {
                PeLocalStorage.InfoTriggerLivePermanentUnlock = valueStr;
            }
            else if (setting.InfoTrigger == Dbapi.InfoTrigger.StoryMainChapterUnlock)
            {
                PeLocalStorage.InfoTriggerStoryMainChapterUnlock = valueStr;
            }
            else if (setting.InfoTrigger == Dbapi.InfoTrigger.MissionReward)
            {
                PeLocalStorage.InfoTriggerMissionReward = valueStr;
            }
            else
            {
                State.Inst.InfoTriggerState[setting.InfoTrigger] = valueStr;
            }
        }

        /// <summary>
        /// Appends the stored values to the caller's list, so the list passed in is modified; every
        /// caller passes a freshly built list. New ids end up before the old ones in the string,
        /// which is harmless because GetValues sorts. Duplicates are not removed, so an id detected
        /// twice is queued twice.
        /// </summary>
        private static void SaveValuesAppend(List<int> values, InfoTriggerSettingMaster.Row setting)
        {
            string valueStr;

            if (setting.InfoTrigger == Dbapi.InfoTrigger.LivePermanentUnlock)
            {
                valueStr = PeLocalStorage.InfoTriggerLivePermanentUnlock;
            }
            else if (setting.InfoTrigger == Dbapi.InfoTrigger.StoryMainChapterUnlock)
            {
                valueStr = PeLocalStorage.InfoTriggerStoryMainChapterUnlock;
            }
            else if (setting.InfoTrigger == Dbapi.InfoTrigger.MissionReward)
            {
                valueStr = PeLocalStorage.InfoTriggerMissionReward;
            }
            else
            {
                State.Inst.InfoTriggerState.TryGetValue(setting.InfoTrigger, out valueStr);
            }

            // あれば追加
            if (!String.IsNullOrEmpty(valueStr))
            {
                values.AddRange(valueStr.Split(Delimiter).Select(int.Parse).ToList());
            }

            // 保存
            SaveValuesOverwrite(values, setting);
        }

        /// <summary>
        /// Queues one value per love level gained and, under the LoveLevelStageUp kind, one per
        /// stage crossed whose stage master row has IsAppearance set. Example: idol 25 rising from
        /// level 3 to 5 queues 4025 and 5025.
        /// </summary>
        private static void SetInfoTriggerLoveLevel(UserModel beforeUserModel, InfoTriggerSettingMaster.Row setting)
        {
            var current = State.Inst.UserModel;

            List<int> updatedIdolIds = new List<int>();
            List<int> updatedPic = new List<int>();

            // ユーザ持ちアイドル
            foreach (var currentUserIdol in current.UserIdolByIdolId)
            {
                var idolId = currentUserIdol.Key;
                var user = currentUserIdol.Value;
                UserIdol before = null;

                // Idols absent from the before snapshot are skipped, so a newly acquired idol
                // queues nothing.
                if (!beforeUserModel.UserIdolByIdolId.TryGetValue(idolId, out before))
                    continue;

                if (user.LoveLevel > before.LoveLevel)
                {
                    for (int i = before.LoveLevel + 1; i <= user.LoveLevel; ++i)
                    {
                        updatedIdolIds.Add(i * CurrentLoveLevelCoefficient + idolId);
                    }
                    // Stage numbers come from IdolDM.GetLoveLevelStage. Every stage between the
                    // two must have an IdolLoveLevelStageMaster row, because the result of Get is
                    // used without a null check.
                    int current_stage = IdolDM.GetLoveLevelStage(user.LoveLevel);
                    int before_stage = IdolDM.GetLoveLevelStage(before.LoveLevel);

                    for (int i = before_stage + 1; i <= current_stage; ++i)
                    {
                        var idolLoveStageMasterRow = IdolLoveLevelStageMaster.Get(i);
                        if (idolLoveStageMasterRow.IsAppearance)
                        {
                            updatedPic.Add(i * CurrentLoveLevelCoefficient + idolId);
                        }
                    }
                }
            }

            // 設定
            if (updatedIdolIds.Count() > 0)
            {
                SaveValuesAppend(updatedIdolIds, setting);
            }

            if (updatedPic.Count() > 0)
            {
                // Stage values go to the LoveLevelStageUp row fetched from the master, not to the
                // row passed in.
                SaveValuesAppend(updatedPic, InfoTriggerSettingMaster.Get(Dbapi.InfoTrigger.LoveLevelStageUp));
            }
        }

        /// <summary>
        /// Queues idol ids whose before snapshot had BeforeFriendshipLevel different from
        /// FriendshipLevel while the current model has the two equal. Every idol in the before
        /// snapshot must also be in the current dictionary, or the indexer throws
        /// KeyNotFoundException.
        /// </summary>
        private static void SetInfoTriggerFriendshipLevel(UserModel beforeUserModel, InfoTriggerSettingMaster.Row setting)
        {
            var current = State.Inst.UserModel;

            List<int> updatedIdolIds = new List<int>();

            // ユーザ持ちアイドル
            foreach (var beforeUserIdol in beforeUserModel.UserIdolFriendshipById)
            {
                var idolId = beforeUserIdol.Key;

                if (beforeUserIdol.Value.BeforeFriendshipLevel != beforeUserIdol.Value.FriendshipLevel &&
                    current.UserIdolFriendshipById[beforeUserIdol.Key].BeforeFriendshipLevel == current.UserIdolFriendshipById[beforeUserIdol.Key].FriendshipLevel)
                {
                    updatedIdolIds.Add(idolId);
                }
            }

            // 設定
            if (updatedIdolIds.Count() > 0)
            {
                SaveValuesAppend(updatedIdolIds, setting);
            }
        }

        /// <summary>
        /// Runs only when newly gained side stories bring still images. It then counts all still
        /// images whose side story the user now holds, and queues the reward total for that exact
        /// count. Example: going from 9 images to 10 queues 10 only if a reward row for 10 exists.
        /// Jumping from 9 to 11 checks only the row for 11.
        /// </summary>
        private static void SetInfoTriggerStillImageTotalReward(UserModel beforeUserModel, InfoTriggerSettingMaster.Row setting)
        {
            var currentUserModel = State.Inst.UserModel;

            // New side stories are the current keys minus the before keys; removed stories are
            // ignored.
            var addUserStorySideIds = currentUserModel.UserStorySideById.Keys.Except(beforeUserModel.UserStorySideById.Keys);

            List<int> addUserStillImageIds = StillImageMaster.Select().
                                                              Where(m => addUserStorySideIds.Contains(m.StorySideId)).
                                                              Select(m => m.Id).
                                                              ToList();

            if (addUserStillImageIds.Count() <= 0)
            {
                return;
            }

            int userStillImageAcquisitionCount = StillImageMaster.Select().
                                                                  Where(m => currentUserModel.UserStorySideById.ContainsKey(m.StorySideId)).
                                                                  Count();

            StillImageAcquisitionRewardMaster.Row reward = StillImageAcquisitionRewardMaster.Get(userStillImageAcquisitionCount);

            if (reward != null)
            {
                SaveValuesAppend(new List<int>() { reward.StillImageAcquisitionTotal },
                                 InfoTriggerSettingMaster.Get(Dbapi.InfoTrigger.StillImageTotalReward));
            }
        }

        /// <summary>
        /// Queues one packed value per level gained, holding the new level and the live points
        /// before and after that step.
        /// </summary>
        private static void SetInfoTriggerUserLevel(UserModel beforeUserModel, InfoTriggerSettingMaster.Row setting)
        {
            int currentLevel = State.Inst.UserModel.UserStatus.Level;
		
            int beforeLevel = beforeUserModel.UserStatus.Level;

            int levelUpCount = currentLevel - beforeLevel;

            if (levelUpCount <= 0)
            {
                return;
            }

            // The LivePointLimit per level is needed only for gains of two or more levels; with a
            // single level the loop reads neither index.
            Dictionary<int, int> livepointRecoveryAmounts = null;

            if (levelUpCount >= 2)
            {
                livepointRecoveryAmounts = UserLevelMaster.Select(
                    "WHERE level > ? AND level <= ?",
                    beforeLevel, currentLevel)
                    .ToDictionary(a => a.Level, a => a.LivePointLimit);
            }

            int before = UserDM.GetLivePoint(beforeUserModel).LivePoint;
            int after = UserDM.GetLivePoint(null).LivePoint;

            // When a live result is pending, its cost times the boost is taken off the starting
            // figure. Example: 100 points, cost 20, boost 3 leaves 40.
            if (State.Inst.LiveResultState != null)
            {
                int liveId = State.Inst.LiveResultState.LiveId;
                LiveDifficulty difficulty = State.Inst.LiveResultState.LiveDifficulty;
                int consumeLivePoint = LiveDifficultyMaster.Get(liveId, difficulty).LivePoint;
                int boost = State.Inst.LiveResultState.BoostMagnification;
                before -= consumeLivePoint * boost;
            }

            List<int> updatedUserLevels = new List<int>();

            // Each step's before is the previous step's before plus the prior level's limit,
            // capped at Constant.UserMaxLivePoint. Only the last step uses the real current points
            // as after. Example: before 40, limits 50 for level 6 and 55 for level 7, cap 200,
            // final 180 gives 6,090,040, 7,145,090 and 8,180,200.
            for (int i = 0, level = beforeLevel + 1; i < levelUpCount; ++i, ++level)
            {
                if (i != 0)
                {
                    before = Math.Min(before + livepointRecoveryAmounts[level - 1], Constant.UserMaxLivePoint);
                }

                if (i != levelUpCount - 1)
                {
                    after = Math.Min(before + livepointRecoveryAmounts[level], Constant.UserMaxLivePoint);
                }
                else
                {
                    after = UserDM.GetLivePoint(null).LivePoint;
                }

                updatedUserLevels.Add(
                    level * LevelCoefficient + after * CurrentLivepointCoefficient + before);
            }

            SaveValuesAppend(updatedUserLevels, setting);
        }

        /// <summary>
        /// For each main story part whose ReadEpisodeNo changed to a non-null value, a missing next
        /// episode in StoryMainMaster means the part's last episode was read. The part's LiveId is
        /// then queued. As a side effect, State.Inst.LiveSelectState is replaced with that live as
        /// permanent, keeping the previous difficulty or Easy.
        /// </summary>
        private static void SetInfoTriggerLive(UserModel beforeUserModel, InfoTriggerSettingMaster.Row setting)
        {
            var current = State.Inst.UserModel;

            List<int> liveIds = new List<int>();

            // ユーザ所持PART
            foreach (var currentUserStoryMainPart in current.UserStoryMainPartById)
            {
                var partId = currentUserStoryMainPart.Key;
                UserStoryMainPart user = currentUserStoryMainPart.Value, before = null;

                if (!beforeUserModel.UserStoryMainPartById.TryGetValue(partId, out before))
                    continue;

                if (user.ReadEpisodeNo != null && user.ReadEpisodeNo != before.ReadEpisodeNo)
                {
                    // First throws if the part has no StoryMainPartMaster row.
                    var partMaster = StoryMainPartMaster.Select("WHERE id = ?", partId).First();

                    var targetStroy = StoryMainMaster.Get((Int32)partMaster.ChapterNo, (Int32)partMaster.PartNo, user.ReadEpisodeNo.Value + 1);

                    if (targetStroy == null)
                    {
                        liveIds.Add(partMaster.LiveId);
                        var liveDifficulty = State.Inst.LiveSelectState != null ? State.Inst.LiveSelectState.Difficulty : LiveDifficulty.Easy;
                        // When several parts finish in one update, the selection ends on whichever
                        // comes last in dictionary order.
                        State.Inst.LiveSelectState = new LiveSelectState(partMaster.LiveId, LiveCategory.Permanent, liveDifficulty);
                    }
                }
            }

            if (liveIds.Count() > 0)
            {
                SaveValuesAppend(liveIds, setting);
            }
        }

        /// <summary>
        /// Finds lives whose total clear count across difficulties reaches
        /// Constant.UnlockLiveClearCount in this update. For each such live that belongs to a story
        /// part, it checks that every part in that chapter is cleared at or above its
        /// ClearDifficulty, and if so queues the next chapter number when that chapter exists.
        /// </summary>
        private static void SetInfoTriggerStoryMainChapter(UserModel beforeUserModel, InfoTriggerSettingMaster.Row setting)
        {
            // 増えた分を計算
            var currentUserModel = State.Inst.UserModel;

            string[] userLiveDifficultyPermanentIdsStr = currentUserModel.UserLiveDifficultyPermanentById.Keys.Select(a => a.ToString()).ToArray();
            String where = String.Format("WHERE id IN({0})", string.Join(",", userLiveDifficultyPermanentIdsStr));

            var liveDifficultyMaster = LiveDifficultyMaster.Select(where).ToDictionary(a => a.Id);
            // ToDictionary throws ArgumentException if two story parts share a LiveId.
            var storyMainPartMaster = StoryMainPartMaster.Select().ToDictionary(a => a.LiveId);

            // The indexer on liveDifficultyMaster throws KeyNotFoundException when a row's
            // LiveDifficultyId is not among the ids loaded above, and this applies to the before
            // snapshot's rows as well.
            List<int> unlockLives = liveDifficultyMaster.Values.Select(a => a.LiveId)
            .Distinct().Select(liveId =>
                Tuple.Create(
                    liveId,
                    currentUserModel.UserLiveDifficultyPermanentById.Values.Where(a => liveDifficultyMaster[a.LiveDifficultyId].LiveId == liveId).Sum(a => a.ClearCount),
                    beforeUserModel.UserLiveDifficultyPermanentById.Values.Where(a => liveDifficultyMaster[a.LiveDifficultyId].LiveId == liveId).Sum(a => a.ClearCount)))
            .Where(b => (b.Item2 == Constant.UnlockLiveClearCount && b.Item2 > b.Item3))
            .Select(c => c.Item1).ToList();

            List<int> chapterNos = new List<int>();

            foreach (int liveId in unlockLives)
            {
                if (!storyMainPartMaster.ContainsKey(liveId))
                {
                    continue;
                }

                var part = storyMainPartMaster[liveId];

                // The part being checked is itself among the parts of its chapter.
                var sameChapterParts = storyMainPartMaster.Where(a => a.Value.ChapterNo == part.ChapterNo);

                int hitCount = 0;

                foreach (var a in sameChapterParts)
                {
                    bool isClearAchieved = false;

                    foreach (var b in liveDifficultyMaster.Where(c => c.Value.LiveId == a.Value.LiveId).Select(c => c.Value))
                    {
                        UserLiveDifficulty userClearDifficulty = null;
                        // Clear status comes from UserDM.UserLiveDifficultyById rather than from
                        // currentUserModel, and only difficulties loaded above are considered.
                        if (UserDM.UserLiveDifficultyById.TryGetValue(b.Id, out userClearDifficulty) &&
                            b.Difficulty >= a.Value.ClearDifficulty &&
                            userClearDifficulty.ClearCount >= 1)
                        {
                            isClearAchieved = true;
                            break;
                        }
                    }

                    if (isClearAchieved)
                    {
                        hitCount++;
                    }
                }

                // Two qualifying lives in one chapter in the same update add that chapter twice,
                // and the duplicate is stored.
                if (hitCount == sameChapterParts.Count())
                {
                    chapterNos.Add(part.ChapterNo);
                }
            }

            List<int> unlockChapters = new List<int>();
            foreach (int chapterNo in chapterNos)
            {
                // The last chapter has no chapterNo + 1 parts, so completing it queues nothing.
                if (storyMainPartMaster.Any(a => a.Value.ChapterNo == chapterNo + 1))
                {
                    unlockChapters.Add(chapterNo + 1);
                }
            }

            // 設定
            if (unlockChapters.Count() > 0)
            {
                SaveValuesAppend(unlockChapters, setting);

                // An existing value is kept, so this only records the lowest chapter of the first
                // batch while the setting is unset.
                if (PeLocalStorage.LastUnlockStoryMainChapter == null)
                {
                    PeLocalStorage.LastUnlockStoryMainChapter = unlockChapters.Min();
                }
            }
        }

        /// <summary>
        /// Queues the MissionMaster id of every stage passed in this update, for missions that are
        /// new or whose stage rose. Example: mission 7 moving from stage 2 to 4 queues the ids of
        /// its stage 3 and stage 4 rows.
        /// </summary>
        private static void SetInfoTriggerMission(UserModel beforeUserModel, InfoTriggerSettingMaster.Row setting)
        {
            var currentUserModel = State.Inst.UserModel;

            var targetMissions = currentUserModel.UserMissionByMission.Where(
                row =>
                {
                    if (beforeUserModel.UserMissionByMission.ContainsKey(row.Key))
                    {
                        return beforeUserModel.UserMissionByMission[row.Key].Stage < row.Value.Stage;
                    }
                    return true;
                }).ToDictionary(row => row.Key, row => row.Value);

            if (targetMissions == null)
            {
                return;
            }

            // For a mission absent before, every master stage up to the current one is included.
            var missionMasterIds = MissionMaster.Select().Where(
                row => targetMissions.ContainsKey(row.Mission)
                        && ((!beforeUserModel.UserMissionByMission.ContainsKey(row.Mission)
                        || beforeUserModel.UserMissionByMission[row.Mission].Stage < row.Stage)
                        && !(row.Stage > targetMissions[row.Mission].Stage))).Select(row => row.Id).ToList();

            if (missionMasterIds.Count() > 0)
            {
                SaveValuesAppend(missionMasterIds, setting);
            }
        }

        /// <summary>
        /// For cards in both snapshots whose HasSuit changed, the content flow stage decides the
        /// kind. A step of exactly one queues the card id as SuitUnlock, a larger step queues it as
        /// SuitBundleUnlock, and no step or a backward step queues nothing.
        /// </summary>
        private static void SetInfoTriggerSuit(UserModel beforeUserModel, InfoTriggerSettingMaster.Row setting)
        {
            var currentUserModel = State.Inst.UserModel;

            List<int> unlockSuits = new List<int>();
            List<int> suitBundleUnlockSuits = new List<int>();
            foreach (var pair in currentUserModel.UserCardUniqueByCardId)
            {
                UserCardUnique current = pair.Value;

                UserCardUnique before = null;
                // The before lookup uses CardMasterId from the current entry rather than the
                // dictionary key.
                if (!beforeUserModel.UserCardUniqueByCardId.TryGetValue(current.CardMasterId, out before))
                {
                    continue;
                }

                if (before.HasSuit != current.HasSuit)
                {
                    if (before.ContentFlowStage + 1 == current.ContentFlowStage)
                    {
                        unlockSuits.Add(current.CardMasterId);
                    }
                    else if (before.ContentFlowStage + 1 < current.ContentFlowStage)
                    {
                        suitBundleUnlockSuits.Add(current.CardMasterId);
                    }
                }
            }

            // 設定
            if (unlockSuits.Count() > 0)
            {
                SaveValuesAppend(unlockSuits, setting);
            }

            if (suitBundleUnlockSuits.Count() > 0)
            {
                SaveValuesAppend(
                    suitBundleUnlockSuits,
                    InfoTriggerSettingMaster.Get(Dbapi.InfoTrigger.SuitBundleUnlock));
            }
        }

        /// <summary>
        /// Queues one VoiceMotionConditionCardMaster id per voice condition stage gained. Example:
        /// stage 1 to 3 queues the rows for stages 2 and 3. A lower stage queues nothing, because
        /// the loop does not run.
        /// </summary>
        private static void SetInfoTriggerHomeVoiceMotionSet(UserModel beforeUserModel, InfoTriggerSettingMaster.Row setting)
        {
            var currentUserModel = State.Inst.UserModel;

            List<int> unlockHomeVoiceMotionSets = new List<int>();
            foreach (var pair in currentUserModel.UserCardUniqueByCardId)
            {
                UserCardUnique current = pair.Value;
                UserCardUnique before = null;
                if (!beforeUserModel.UserCardUniqueByCardId.TryGetValue(current.CardMasterId, out before))
                {
                    continue;
                }

                if (before.VoiceConditionStage != current.VoiceConditionStage)
                {
                    for (int stage = before.VoiceConditionStage + 1; stage <= current.VoiceConditionStage; stage++)
                    {
                        // この処理が走る範囲でカード所持状態が変わることはないため、beforeは使わない
                        var voiceMotionConditionCardMaster =
                            VoiceMotionConditionCardMaster.Select("WHERE card_id = ? AND voice_condition_stage = ?",
                                                                  current.CardMasterId, stage).First();
                        unlockHomeVoiceMotionSets.Add(voiceMotionConditionCardMaster.Id);
                    }
                }
            }

            if (unlockHomeVoiceMotionSets.Count() > 0)
            {
                SaveValuesAppend(unlockHomeVoiceMotionSets, setting);
            }
        }

        /// <summary>
        /// A one-step content flow change queues the card id as StorySideUnlock. A larger step
        /// queues the StorySideMaster id of every side story number gained as
        /// StorySideBundleUnlock, so the two kinds hold different id types.
        /// </summary>
        private static void SetInfoTriggerStorySide(UserModel beforeUserModel, InfoTriggerSettingMaster.Row setting)
        {
            var currentUserModel = State.Inst.UserModel;

            List<int> unlockStorySides = new List<int>();
            List<int> storySideBundleStorySides = new List<int>();
            foreach (var pair in currentUserModel.UserCardUniqueByCardId)
            {
                UserCardUnique current = pair.Value;
                UserCardUnique before = null;
                if (!beforeUserModel.UserCardUniqueByCardId.TryGetValue(current.CardMasterId, out before))
                {
                    continue;
                }

                if (before.StorySideNo != current.StorySideNo)
                {
                    if (before.ContentFlowStage + 1 == current.ContentFlowStage)
                    {
                        unlockStorySides.Add(current.CardMasterId);
                    }
                    else if (before.ContentFlowStage + 1 < current.ContentFlowStage)
                    {
                        for (int storySideNo = before.StorySideNo + 1; storySideNo <= current.StorySideNo; storySideNo++)
                        {
                            // Every side story number in the range must have a master row, since
                            // the result is used without a null check.
                            var storySide = StorySideMaster.Get(current.CardMasterId, storySideNo);
                            storySideBundleStorySides.Add(storySide.Id);
                        }
                    }
                }
            }

            // 設定
            if (unlockStorySides.Count() > 0)
            {
                SaveValuesAppend(unlockStorySides, setting);
            }

            if (storySideBundleStorySides.Count() > 0)
            {
                SaveValuesAppend(
                    storySideBundleStorySides,
                    InfoTriggerSettingMaster.Get(Dbapi.InfoTrigger.StorySideBundleUnlock));
            }
        }

        /// <summary>
        /// Collects first-read markers for main parts, side stories and event marathon stories into
        /// one list under the StoryFirstReadReward kind.
        /// </summary>
        private static void SetInfoTriggerStoryFirstReadReward(UserModel beforeUserModel, InfoTriggerSettingMaster.Row setting)
        {
            var currentUserModel = State.Inst.UserModel;

            List<int> newlyReadIds = new List<int>();

            // Main Story
            foreach (var pair in currentUserModel.UserStoryMainPartById)
            {
                UserStoryMainPart currentUserStoryMainPart = pair.Value;

                if (currentUserStoryMainPart.ReadEpisodeNo == null)
                {
                    continue;
                }

                UserStoryMainPart beforeUserStoryMainPart = null;
                // A part missing from the before snapshot, or with no read episode, counts as 0
                // read. Any read episode on it then counts as new.
                int beforeReadStoryCount =
                    (beforeUserModel.UserStoryMainPartById.TryGetValue(pair.Key, out beforeUserStoryMainPart) && beforeUserStoryMainPart.ReadEpisodeNo != null) ?
                        beforeUserStoryMainPart.ReadEpisodeNo.Value : 0;

                if (currentUserStoryMainPart.ReadEpisodeNo.Value > beforeReadStoryCount)
                {
                    // Main story markers carry only the type with no part id, so several parts
                    // read in one update queue the same value several times.
                    newlyReadIds.Add(StoryTypeCoefficient * 1);
                }
            }

            // Side List
            foreach (var currentStorySideById in currentUserModel.UserStorySideById)
            {
                // A side story key not present before counts as newly read, and its id is added to
                // the type base.
                if (!beforeUserModel.UserStorySideById.ContainsKey(currentStorySideById.Key))
                {
                    int storyType = 2 * StoryTypeCoefficient;
                    newlyReadIds.Add(storyType + currentStorySideById.Key);
                }
            }

            // Event Marathon List
            foreach (var pair in currentUserModel.UserStoryEventMarathonById)
            {
                var currentUserStoryEventMarathonId = pair.Key;
                var currentUserStoryEventMarathon = pair.Value;

                UserStoryEventMarathon beforeUserStoryEventMarathon = null;
                // Event stories absent from the before snapshot are skipped, unlike side stories;
                // only a ReadAt going from null to set counts.
                if (beforeUserModel.UserStoryEventMarathonById.TryGetValue(currentUserStoryEventMarathonId, out beforeUserStoryEventMarathon))
                {
                    if (currentUserStoryEventMarathon.ReadAt != null &&
                        beforeUserStoryEventMarathon.ReadAt == null)
                    {
                        newlyReadIds.Add(StoryTypeCoefficient * 3);
                    }
                }
            }

            // Apply
            if (newlyReadIds.Count() > 0)
            {
                SaveValuesAppend(newlyReadIds, setting);
            }
        }

        //ログインボース発見時の処理はHomeUiDMへ移行
        private static void SetInfoTriggerDailyLoginBonusReward(UserModel beforeUserModel, InfoTriggerSettingMaster.Row setting)
        {
            if (State.Inst.HomeState != null)
            {
                SaveValuesAppend(new List<int>(0), setting);
            }
        }

        /// <summary>
        /// Queues the event id when the current mission count rose and now equals the mission's
        /// required Count. Example: a mission needing 5 moving from 4 to 5 qualifies, but 5 to 6
        /// does not. A missing before record counts as 0.
        /// </summary>
        private static void SetInfoTriggerEventMarathonMissionClear(UserModel beforeUserModel, InfoTriggerSettingMaster.Row setting)
        {
            var currentUserModel = State.Inst.UserModel;
            if (State.Inst.LiveEventMarathon == null ||
                !currentUserModel.UserEventMarathonById.ContainsKey(State.Inst.LiveEventMarathon.Id))
            {
                return;
            }

            var currentUserEventMarathonById = currentUserModel.UserEventMarathonById[State.Inst.LiveEventMarathon.Id];
            var beforeUserEventMarathonById = beforeUserModel.UserEventMarathonById != null &&
                                              beforeUserModel.UserEventMarathonById.ContainsKey(State.Inst.LiveEventMarathon.Id) ?
                                              beforeUserModel.UserEventMarathonById[State.Inst.LiveEventMarathon.Id] : null;

            if (currentUserEventMarathonById.CurrentMissionCount <= (beforeUserEventMarathonById != null ? beforeUserEventMarathonById.CurrentMissionCount : 0) ||
                currentUserEventMarathonById.CurrentMissionId == null)
            {
                return;
            }

            // First throws if the current mission id is not in the event's mission list.
            var currentMission = State.Inst.LiveEventMarathon.MissionList.First(m => m.Id == currentUserEventMarathonById.CurrentMissionId.Value);
            if (currentMission.Count == currentUserEventMarathonById.CurrentMissionCount)
            {
                SaveValuesAppend(new List<int>() { State.Inst.LiveEventMarathon.Id }, setting);
            }
        }

        /// <summary>
        /// Queues the event id when ClearCount rose since the before snapshot, counting a missing
        /// before record as 0.
        /// </summary>
        private static void SetInfoTriggerEventMarathonClear(UserModel beforeUserModel, InfoTriggerSettingMaster.Row setting)
        {
            var currentUserModel = State.Inst.UserModel;
            if (State.Inst.LiveEventMarathon == null ||
                !currentUserModel.UserEventMarathonById.ContainsKey(State.Inst.LiveEventMarathon.Id))
            {
                return;
            }

            var currentUserEventMarathonById = currentUserModel.UserEventMarathonById[State.Inst.LiveEventMarathon.Id];
            var beforeUserEventMarathonById = beforeUserModel.UserEventMarathonById != null &&
                                              beforeUserModel.UserEventMarathonById.ContainsKey(State.Inst.LiveEventMarathon.Id) ?
                                              beforeUserModel.UserEventMarathonById[State.Inst.LiveEventMarathon.Id] : null;

            if (currentUserEventMarathonById.ClearCount > (beforeUserEventMarathonById != null ? beforeUserEventMarathonById.ClearCount : 0))
            {
                SaveValuesAppend(new List<int>() { State.Inst.LiveEventMarathon.Id }, setting);
            }
        }

        /// <summary>
        /// Queues each reward threshold in the range (before point, current point]. Example: points
        /// 900 to 2100 with thresholds 1000, 2000 and 3000 queue 1000 and 2000. Item and story
        /// rewards go to separate kinds.
        /// </summary>
        private static void SetInfoTriggerEventMarathonPointReward(UserModel beforeUserModel, InfoTriggerSettingMaster.Row setting)
        {
            var currentUserModel = State.Inst.UserModel;
            if (State.Inst.LiveEventMarathon == null ||
                !currentUserModel.UserEventMarathonById.ContainsKey(State.Inst.LiveEventMarathon.Id))
            {
                return;
            }

            var currentUserEventMarathonById = currentUserModel.UserEventMarathonById[State.Inst.LiveEventMarathon.Id];
            var beforeUserEventMarathonById = beforeUserModel.UserEventMarathonById != null &&
                                              beforeUserModel.UserEventMarathonById.ContainsKey(State.Inst.LiveEventMarathon.Id) ?
                                              beforeUserModel.UserEventMarathonById[State.Inst.LiveEventMarathon.Id] : null;

            int beforeEventPoint = beforeUserEventMarathonById != null ? beforeUserEventMarathonById.Point : 0;
            int currentEventPoint = currentUserEventMarathonById.Point;

            var addRewardItemPointList = new List<int>();
            foreach (var pointRewardItem in State.Inst.LiveEventMarathon.PointRewardItemList.Where(
                m => beforeEventPoint < m.PointCount &&
                                                        m.PointCount <= currentEventPoint))
            {
                addRewardItemPointList.Add(pointRewardItem.PointCount);
            }
            // Several rewards can share one threshold, so duplicates are dropped to queue each
            // threshold once.
            addRewardItemPointList = addRewardItemPointList.Distinct().ToList();
            addRewardItemPointList.Sort();

            var addRewardStoryPointList = new List<int>();
            foreach (var pointRewardStory in State.Inst.LiveEventMarathon.PointRewardStoryList.Where(
                m => beforeEventPoint < m.PointCount &&
                                                                       m.PointCount <= currentEventPoint))
            {
                addRewardStoryPointList.Add(pointRewardStory.PointCount);
            }
            addRewardStoryPointList = addRewardStoryPointList.Distinct().ToList();
            addRewardStoryPointList.Sort();

            if (addRewardItemPointList.Count() > 0)
            {
                SaveValuesAppend(addRewardItemPointList, InfoTriggerSettingMaster.Get(Dbapi.InfoTrigger.EventMarathonPointRewardItem));
            }

            if (addRewardStoryPointList.Count() > 0)
            {
                SaveValuesAppend(addRewardStoryPointList, InfoTriggerSettingMaster.Get(Dbapi.InfoTrigger.EventMarathonPointRewardStory));
            }
        }

        /// <summary>
        /// アプリレビューの促し条件設定
        /// </summary>
        private static void SetInfoTriggerReviewInduction(UserModel beforeUserModel, InfoTriggerSettingMaster.Row setting)
        {
            // Runs once per stored flag: with HasAppReviewed null or 0 and at least one side story
            // held, it queues 0 and sets the flag to 1, so later calls do nothing until the flag
            // is cleared.
            var currentUserModel = State.Inst.UserModel;

            int? hasAppReviewed = PeLocalStorage.HasAppReviewed;
            if (hasAppReviewed == null ||
                hasAppReviewed == 0)
            {
                if (currentUserModel.UserStorySideById.Count > 0)
                {
                    SaveValuesAppend(new List<int>() { 0 }, setting);
                    PeLocalStorage.HasAppReviewed = 1;
                }
            }
        }


        /// <summary>
        /// Queues BackgroundImageMaster ids tied to a main story part whose last episode was just
        /// read, detected the same way as in SetInfoTriggerLive. It also queues those tied to an
        /// event whose highest-numbered episode just gained a ReadAt.
        /// </summary>
        private static void SetInfoTriggerBackgroundImage(UserModel beforeUserModel, InfoTriggerSettingMaster.Row setting)
        {
            var currentUserModel = State.Inst.UserModel;

            List<int> addUserStoryMainChapter = new List<int>();

            // ユーザ所持PART
            foreach (var currentUserStoryMainPart in currentUserModel.UserStoryMainPartById)
            {
                var partId = currentUserStoryMainPart.Key;
                UserStoryMainPart user = currentUserStoryMainPart.Value, before = null;

                if (!beforeUserModel.UserStoryMainPartById.TryGetValue(partId, out before))
                    continue;

                if (user.ReadEpisodeNo != null && user.ReadEpisodeNo != before.ReadEpisodeNo)
                {
                    var partMaster = StoryMainPartMaster.Select("WHERE id = ?", partId).First();
                    var targetStroy = StoryMainMaster.Get((Int32)partMaster.ChapterNo, (Int32)partMaster.PartNo, user.ReadEpisodeNo.Value + 1);

                    if (targetStroy == null)
                    {
                        var backgroundImageMasterList = BackgroundImageMaster.Select(
                            "WHERE story_type = ? AND story_id = ?",
                            StoryType.Main, partMaster.Id);

                        foreach (var backgroundImageMaster in backgroundImageMasterList)
                        {
                            addUserStoryMainChapter.Add(backgroundImageMaster.Id);
                        }
                    }
                }
            }

            foreach (var currentUserStoryEventMarathon in currentUserModel.UserStoryEventMarathonById)
            {
                var currentUserStoryEventMarathonId = currentUserStoryEventMarathon.Key;
                var current = currentUserStoryEventMarathon.Value;
                UserStoryEventMarathon before = null;
                if (beforeUserModel.UserStoryEventMarathonById.TryGetValue(currentUserStoryEventMarathonId, out before))
                {
                    if (current.ReadAt != null)
                    {
                        if (before.ReadAt == null)
                        {
                            // First throws if no event in State.Inst.LiveEventList contains the
                            // episode id.
                            var liveEventMaster = State.Inst.LiveEventList.First(
                                x => x.StoryEventEpisodeList.Any(y => y.UniqueId == currentUserStoryEventMarathonId));

                            // Only the event's final episode, by EpisodeNo, unlocks its background
                            // images; reading earlier episodes queues nothing.
                            if (liveEventMaster.StoryEventEpisodeList.OrderByDescending(x => x.EpisodeNo).First().UniqueId == currentUserStoryEventMarathonId)
                            {
                                var backgroundImageMasterList = BackgroundImageMaster.Select(
                                    "WHERE story_type = ? AND story_id = ?",
                                    StoryType.Event, liveEventMaster.EventId);

                                foreach (var backgroundImageMaster in backgroundImageMasterList)
                                {
                                    addUserStoryMainChapter.Add(backgroundImageMaster.Id);
                                }
                            }
                        }
                    }
                }
            }

            if (addUserStoryMainChapter.Count() > 0)
            {
                SaveValuesAppend(addUserStoryMainChapter, setting);
            }
        }
    }
}
