/*
 * Supplies the live selection screen with locale texts, sound cues and per-live models built from
 * master tables, the shared State.Inst singleton and the user records held by UserDM.
 * FetchLiveList sends a request and, once the asset database is current, rebuilds
 * State.Inst.UserLiveInfo: one ordered list of UserLive per category and difficulty, for the
 * Permanent and Campaign categories. GetUserLiveList later reads those lists. The chosen live is
 * kept in State.Inst.LiveSelectState by SaveLiveSelectState and rebuilt into a LiveIdentifer by
 * LoadLiveIdentifer. After a play, JustNowAchievedLiveAchievements compares
 * State.Inst.LiveResultState with the stored records to find newly crossed achievement stages and
 * to build their reward message.
 */
namespace Penguin.DM
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using SelmeVel;
    using SelmeVel.SVAPI;
    using SelmeVel.Structure;
    using Jackpot;
    using Penguin.DM.Dbapi;
    using Penguin.DM.SelmeVelDM;

    /// <summary>
    /// Holds only static members plus nested model classes; each model fills its private-setter
    /// properties once in its constructor and does not refresh them afterwards.
    /// </summary>
    public class LiveSelectDM
    {
        /// <summary>
        /// Always reads the Easy row of the difficulty setting master, whatever difficulty is
        /// currently selected.
        /// </summary>
        public static string LiveSelectBackground
        {
            // Note: ライブ難易度設定マスターからの取得に変更になりました。
            get { return LiveDifficultySettingMaster.Get(LiveDifficulty.Easy).SelectImageAssetPath; }
        }

        public static string GetLPShortageYesButtonText()
        {
            return LocaleDM.GetText("live", "ui_View_LivePrepare_LiveSelect_5");
        }

        public static string GetLPShortageNoButtonText()
        {
            return LocaleDM.GetText("live", "ui_View_LivePrepare_LiveSelect_6");
        }

        /// <summary>
        /// Builds a new LiveInfo on every call; see LiveInfo for how the campaign bonus is filled
        /// or left null.
        /// </summary>
        public static LiveInfo GetLiveInfo(int liveId)
        {
            return new LiveInfo(liveId);
        }

        /// <summary>
        /// Takes the preview cue name from the LiveMaster row for this id and wraps it in a cue
        /// info.
        /// </summary>
        public static SoundCueInfo GetLiveMusicCueInfo(int liveId)
        {
            return SoundCueInfo.SelmeVelCreate(LiveMaster.Get(liveId).PreviewCueName);
        }

        /// <summary>
        /// 楽曲リストスクロール時のSE情報を取得する
        /// </summary>
        public static SoundCueInfo GetMusicListScrollCueInfo()
        {
            // ライブ選択画面でリストスクロール
            return SoundCueInfo.SelmeVelCreate("se_0646");
        }

        /// <summary>
        /// 楽曲選択時のSE情報を取得する
        /// </summary>
        public static SoundCueInfo GetMusicListSelectCueInfo()
        {
            // ライブ選択画面で楽曲選択
            return SoundCueInfo.SelmeVelCreate("se_0647");
        }

        /// <summary>
        /// イベントバナーの画像アセットパスを取得する
        /// Resourceフォルダからの相対パスで指定
        /// </summary>
        public static string GetEventBannerPath()
        {
            // Takes the first event, in list order, whose end time is still ahead; an event with
            // zero or negative remaining time is skipped. Returns null when no event qualifies, so
            // callers must handle a missing banner path.
            var ev = State.Inst.LiveEventList.FirstOrDefault(m => m.EndAt.GetRemainingTime() > TimeSpan.Zero);

            return ev == null ? null : ev.BannerAssetPath;
        }

        /// <summary>
        /// Reports its outcome through exactly one of the three callbacks instead of a return
        /// value. The limit check runs first, so an expired or used-up live goes to limitFailure
        /// even when points would suffice. Example: RemainingPlayCount 0 calls limitFailure; a live
        /// with no limits, 30 points held and ConsumeLivePoint 25 calls success, while 20 held
        /// calls livePointFailure.
        /// </summary>
        public static void IsPlayLiveMusic(LiveDifficultyInfo info, UserLive userLive, Action success, Action<string, string> limitFailure, Action<string, string> livePointFailure)
        {
            // 制限を満たすかどうか確認
            if ((userLive.EndAt.HasValue && userLive.EndAt.Value.GetRemainingTime() <= TimeSpan.Zero) ||
                (userLive.RemainingPlayCount.HasValue && userLive.RemainingPlayCount.Value <= 0))
            {
                limitFailure(LocaleDM.GetText("live", "ui_View_LivePrepare_LiveSelect_3"), LocaleDM.GetText("live", "ui_View_LivePrepare_LiveSelect_1"));
                return;
            }

            // ライブポイントが足りていれば挑戦可能
            if (SelmeVelDM.UserDM.GetLivePoint(null).LivePoint >= info.ConsumeLivePoint)
            {
                // Equality counts as enough: holding exactly ConsumeLivePoint points reaches
                // success.
                success();
            }
            else
            {
                livePointFailure(LocaleDM.GetText("live", "ui_View_LivePrepare_LiveSelect_4"), LocaleDM.GetText("live", "ui_View_LivePrepare_LiveSelect_2"));
            }
        }

        /// <summary>
        /// Sends the live list request and does all work inside the response callback. When the
        /// asset database is outdated, only onUpdateAssets runs and neither LiveCampaignList nor
        /// UserLiveInfo is touched, so the previous data stays in place. Otherwise both categories
        /// are rebuilt and onSuccess runs last, after every list is stored.
        /// </summary>
        public static void FetchLiveList(Action onSuccess, Action onUpdateAssets)
        {
            new FetchLiveList().Send(
                res =>
                {
                    if (!MasterData.IsLatestAssetDb)
                    {
                        onUpdateAssets();

                        return;     // ダウンロード注意領域に行くため、抜ける
                    }

                    // Must be stored before the campaign UserLive objects are built below, because
                    // the UserLive constructor looks up its campaign in
                    // State.Inst.LiveCampaignList with First.
                    State.Inst.LiveCampaignList = res.LiveCampaignList;

                    // Replaced rather than cleared, so lists from an earlier fetch are dropped;
                    // only Permanent and Campaign keys are added below.
                    State.Inst.UserLiveInfo = new Dictionary<Jackpot.Tuple<LiveCategory, LiveDifficulty>, IList<UserLive>>();

                    {
                        // Maps live id to display priority for permanent lives: the initial live
                        // at priority 0 plus the live of every story main part. Dictionary.Add
                        // throws if two parts share a live id or a part reuses the initial live
                        // id.
                        var liveIdDict = new Dictionary<int, int>();

                        var masters = StoryMainPartMaster.Select();

                        liveIdDict.Add(Constant.InitialLiveId, 0);

                        foreach (var master in masters)
                        {
                            liveIdDict.Add(master.LiveId, master.LiveDisplayPriority);
                        }

                        // Keeps only LiveMaster rows present in the map and sorts them by
                        // priority; for example priorities initial 0, live 12 at 3 and live 7 at 1
                        // give the order initial, 7, 12. Each UserLive constructor queries several
                        // masters and user records, so this costs one construction per listed
                        // live.
                        var userLives = LiveMaster.Select()
                            .Where(L => liveIdDict.Keys.Contains(L.Id))
                            .Select(L => new UserLive(L, LiveCategory.Permanent))
                            .OrderBy(u => liveIdDict[u.LiveId])
                            .ToList();

                        // Adds one entry per LiveDifficulty value holding the lives that have a
                        // difficulty row for it; a difficulty no live has still gets an empty list
                        // under its key.
                        foreach (LiveDifficulty liveDifficulty in Enum.GetValues(typeof(LiveDifficulty)))
                        {
                            State.Inst.UserLiveInfo.Add(
                                new Jackpot.Tuple<LiveCategory, LiveDifficulty>(LiveCategory.Permanent, liveDifficulty),
                                userLives.Where(U => U.Difficulties.ContainsKey(liveDifficulty)).ToList());
                        }
                    }

                    {
                        // The empty dictionary is replaced at once; ToDictionary throws if two
                        // campaigns carry the same live id.
                        var liveIdDict = new Dictionary<int, int>();
                        liveIdDict = State.Inst.LiveCampaignList.ToDictionary(k => k.LiveId, v => v.DisplayPriority);
                        var userLives = LiveMaster.Select()
                            .Where(L => liveIdDict.Keys.Contains(L.Id))
                            .Select(L => new UserLive(L, LiveCategory.Campaign))
                            .OrderBy(u => liveIdDict[u.LiveId])
                            .ToList();

                        // Same per-difficulty split as the permanent block, keyed with
                        // LiveCategory.Campaign and ordered by campaign display priority.
                        foreach (LiveDifficulty liveDifficulty in Enum.GetValues(typeof(LiveDifficulty)))
                        {
                            State.Inst.UserLiveInfo.Add(
                                new Jackpot.Tuple<LiveCategory, LiveDifficulty>(LiveCategory.Campaign, liveDifficulty),
                                userLives.Where(U => U.Difficulties.ContainsKey(liveDifficulty)).ToList());
                        }
                    }

                    onSuccess();
                });
        }

        /// <summary>
        /// ライブの解放条件の情報を取得するメソッド
        /// </summary>
        public static UserLiveUnlockCondition GetUnlockCondition(UserLive userLive)
        {
            // The constructor expects a story main part row that carries this live; see
            // UserLiveUnlockCondition.
            return new UserLiveUnlockCondition(userLive);
        }

        /// <summary>
        /// ライブ選択状態を復元する
        /// </summary>
        public static LiveIdentifer LoadLiveIdentifer()
        {
            // The tutorial check comes before the saved state, so until the tutorial main play is
            // cleared any saved selection is ignored and the fixed tutorial live is returned on
            // Easy.
            if (!SelmeVelDM.UserDM.IsTutorialMainPlayClear)
            {
                // チュートリアル全編プレイ前は専用の楽曲を直に返す
                LiveMaster.Row master = LiveMaster.Get(Constant.TutorialMainPlayLiveId);
                var userLive = new UserLive(master, LiveCategory.Permanent);
                return new LiveIdentifer(userLive, LiveCategory.Permanent, LiveDifficulty.Easy);
            }

            // ライブ選択状態が保存されていなければ未選択として返す
            if (State.Inst.LiveSelectState == null)
            {
                // A null Live in the result means nothing is selected; callers must check Live
                // before use.
                return new LiveIdentifer(null, LiveCategory.Permanent, LiveDifficulty.Easy);
            }

            // Loaded before the campaign check because that check compares the campaign list
            // against this row's Id.
            LiveMaster.Row master_tmp = LiveMaster.Get(State.Inst.LiveSelectState.LiveId);

            // キャンペーンが切り替わっている場合はnullを返す
            if (State.Inst.LiveSelectState.Category == LiveCategory.Campaign)
            {
                // With no campaigns at all the category falls back to Permanent, while a missing
                // campaign for this live keeps Campaign; both cases keep the saved difficulty and
                // return no live.
                if (State.Inst.LiveCampaignList.Count == 0)
                {
                    return new LiveIdentifer(null, LiveCategory.Permanent, State.Inst.LiveSelectState.Difficulty);
                }

                if (!State.Inst.LiveCampaignList.Any(x => x.LiveId == master_tmp.Id))
                {
                    return new LiveIdentifer(null, LiveCategory.Campaign, State.Inst.LiveSelectState.Difficulty);
                }
            }

            // メモリに保存されているライブ選択状態から対象データを復元する
            var user_live = new UserLive(master_tmp, State.Inst.LiveSelectState.Category);
            // For Campaign this point is reached only after the campaign for this live was found,
            // which the UserLive constructor needs for its First lookup.
            return new LiveIdentifer(user_live, State.Inst.LiveSelectState.Category, State.Inst.LiveSelectState.Difficulty);
        }

        /// <summary>
        /// ライブ選択状態を保存する
        /// </summary>
        public static void SaveLiveIdentifer(LiveIdentifer liveIdentifer)
        {
            // Stores only the live id, so Live must be non-null here; LoadLiveIdentifer rebuilds
            // the UserLive from masters, which recomputes its unlock, limit and New state.
            SaveLiveSelectState(liveIdentifer.Live.LiveId, liveIdentifer.Category, liveIdentifer.Difficulty);
        }

        /// <summary>
        /// ライブ選択状態を保存する
        /// </summary>
        /// <param name="liveId">ライブID</param>
        /// <param name="category">カテゴリ(パーマネント or キャンペーン or イベント)</param>
        /// <param name="difficulty">選択された難易度</param>
        public static void SaveLiveSelectState(int liveId, LiveCategory category, LiveDifficulty difficulty)
        {
            // Overwrites any previous selection held on State.Inst.
            State.Inst.LiveSelectState = new LiveSelectState(liveId, category, difficulty);
        }

        public static IList<UserLive> GetUserLiveList(LiveCategory category, LiveDifficulty difficulty)
        {
            // A new key instance is built, so the lookup matches the keys added by FetchLiveList
            // only if Jackpot.Tuple compares by value.
            var key = new Jackpot.Tuple<LiveCategory, LiveDifficulty>(category, difficulty);

            if (State.Inst.UserLiveInfo.ContainsKey(key))
            {
                return State.Inst.UserLiveInfo[key];
            }
            else
            {
                // A key the last fetch did not add, such as EventMarathon, gives a new empty list
                // rather than null.
                return new List<UserLive>();
            }
        }

        /// <summary>
        /// Builds achievement data for one difficulty of one live; LiveDifficultyMaster.Get picks
        /// the row by live id and difficulty.
        /// </summary>
        public static UserLiveAchievement GetUserLiveAchievement(int liveId, LiveDifficulty difficulty)
        {
            LiveDifficultyMaster.Row row = LiveDifficultyMaster.Get(liveId, difficulty);

            return new UserLiveAchievement(row);
        }

        /// <summary>
        /// The result reads the last play from State.Inst.LiveResultState, so it is meaningful only
        /// after a result has been stored there.
        /// </summary>
        public static JustNowAchievedLiveAchievements GetJustNowAchievedLiveAchievements()
        {
            return new JustNowAchievedLiveAchievements();
        }

        public static LiveIdentifer ToLiveIdentifer(UserLive live, LiveCategory category, LiveDifficulty difficulty)
        {
            return new LiveIdentifer(live, category, difficulty);
        }

        /// <summary>
        /// The first branch returns a single end text when the remaining time equals zero or the
        /// remaining count equals zero. Otherwise the array holds up to two texts, the time limit
        /// first and the daily count second; a live with neither limit yields an empty array.
        /// </summary>
        public static string[] GetUserLiveLimitation(UserLive live)
        {
            var condition = new List<string>();

            // 終了してたら、それしか返さない
            if (live.EndAt.HasValue && live.EndAt.Value.GetRemainingTime() == TimeSpan.Zero
                || live.RemainingPlayCount.HasValue && live.RemainingPlayCount.Value == 0)
            {
                condition.Add(LocaleDM.GetText("live", "live_limit_time_end"));
                return condition.ToArray();
            }

            // 終了していない場合、期間制限と回数制限を返す
            if (live.EndAt.HasValue)
            {
                // Example: a live ending in 3.5 days with 2 plays left gives the day text with 3,
                // then the count text with 2.
                condition.Add(LiveSelectDM.GetUserLiveTimeLimit(live));
            }

            if (live.RemainingPlayCount.HasValue)
            {
                condition.Add(LocaleDM.GetText("live", "live_limit_count_per_day", live.RemainingPlayCount.Value));
            }

            return condition.ToArray();
        }

        /// <summary>
        /// Picks the coarsest unit that exceeds one: more than one day shows whole days, more than
        /// one hour shows whole hours, any other positive remainder shows its minutes and seconds
        /// components, and zero or negative shows the end text. Examples: 2.5 days gives 2; exactly
        /// 24 hours is not more than one day, so it gives 24 hours; 45 minutes 10 seconds gives 45
        /// and 10. Returns null when the live has no end time.
        /// </summary>
        public static string GetUserLiveTimeLimit(UserLive live)
        {
            if (live.EndAt.HasValue)
            {
                TimeSpan gap = live.EndAt.Value.GetRemainingTime();

                if (gap.TotalDays > 1)
                {
                    return LocaleDM.GetText("live", "live_limit_time_per_day", (int)gap.TotalDays);
                }

                if (gap.TotalHours > 1)
                {
                    return LocaleDM.GetText("live", "live_limit_time_per_hour", (int)gap.TotalHours);
                }

                if (gap > TimeSpan.Zero)
                {
                    return LocaleDM.GetText("live", "live_limit_time_per_minute", gap.Minutes, gap.Seconds);
                }

                return LocaleDM.GetText("live", "live_limit_time_end");
            }

            return null;
        }

        /// <summary>
        /// LiveRewardItem用リスト
        /// </summary>
        public static List<LiveReward> GetLiveRewards(LiveDifficultyInfo liveDifficultyInfo)
        {
            // Reads every reward row for this difficulty's clear reward id; several rows may name
            // the same item.
            var liveClearRewardMasters = LiveClearRewardMaster.Select("WHERE clear_reward_id = ?", liveDifficultyInfo.ClearRewardId);

            // The set keeps each item type and id pair once, whatever the row count; HashSet
            // enumeration order is not guaranteed to match the row order.
            var itemSet = new HashSet<System.Tuple<ItemType, int?>>();

            foreach (var liveClearRewardMaster in liveClearRewardMasters)
            {
                itemSet.Add(Tuple.Create(liveClearRewardMaster.ItemType, liveClearRewardMaster.ItemId));
            }

            var ret = new List<LiveReward>();

            foreach (var item in itemSet)
            {
                var rarity = SelmeVelDM.ItemDM.GetItemRarity(item.Item1, item.Item2);

                // Each reward is shown with amount 1 and a null grade; the second argument is the
                // rarity label, empty for any rarity other than Premier or Rare.
                ret.Add(new LiveReward(
                    SelmeVelDM.ItemDM.ToIItem(item.Item1, item.Item2, null, 1),
                    rarity == ItemRarity.Premier ? LocaleDM.GetText("item", "item_rarity_premier") :
                    rarity == ItemRarity.Rare ? LocaleDM.GetText("item", "item_rarity_rare") : string.Empty));
            }

            return ret.ToList();
        }

        /// <summary>
        /// Reads the display name from the difficulty setting master row for the given difficulty.
        /// </summary>
        public static string GetDifficultyName(LiveDifficulty difficulty)
        {
            // Note: ライブ難易度設定マスターからの取得に変更になりました。
            return LiveDifficultySettingMaster.Get(difficulty).DifficultyName;
        }

        public static string GetLiveAchievementTitle()
        {
            return LocaleDM.GetText("live", "ui_View_LivePrepare_LiveAchievementDialogItem_1");
        }

        public static string GetLiveInfoDialogTitle()
        {
            return LocaleDM.GetText("live", "ui_View_LivePrepare_LiveInfoDialogItem_1");
        }

        public static string GetLiveMusicDifficultyString(LiveDifficulty difficulty, int count)
        {
            // Fills the locale template with the difficulty name from GetDifficultyName and the
            // given count.
            return LocaleDM.GetText("live", "ui_View_LivePrepare_LiveMusicDifficultyString", GetDifficultyName(difficulty), count);
        }

        public static string GetLiveMusicRankingTitle()
        {
            return LocaleDM.GetText("live", "ui_View_LivePrepare_LiveMusicRanking_1");
        }

        public static string GetLiveMusicRankingMessage()
        {
            return LocaleDM.GetText("live", "ui_View_LivePrepare_LiveMusicRanking_2");
        }

        public static string GetLiveRewardDialogTitle()
        {
            return LocaleDM.GetText("live", "ui_View_LivePrepare_LiveRewardDialogItem_2");
        }

        public static string GetLiveRewardDialogButton()
        {
            return LocaleDM.GetText("live", "ui_View_LivePrepare_LiveRewardDialogItem_1");
        }

        /// <summary>
        /// Immutable triple of live, category and difficulty; Live may be null to mean no
        /// selection, as LoadLiveIdentifer returns in several cases.
        /// </summary>
        public class LiveIdentifer
        {
            public LiveIdentifer(UserLive live, LiveCategory category, LiveDifficulty difficulty)
            {
                this.Live = live;
                this.Category = category;
                this.Difficulty = difficulty;
            }

            public UserLive Live { get; private set; }

            public LiveCategory Category { get; private set; }

            public LiveDifficulty Difficulty { get; private set; }
        }

        /// <summary>
        /// Snapshot of one live for the selection list: master fields, per-difficulty data, and the
        /// category-specific bonus, limits, unlock and New flags, all computed when the object is
        /// built. Later changes to user records or campaigns are not reflected until a new object
        /// is built.
        /// </summary>
        public class UserLive
        {
            public UserLive(LiveMaster.Row master, LiveCategory category)
            {
                this.LiveId = master.Id;
                this.JacketImageAssetPath = master.JacketImageAssetPath;
                this.Name = master.Name;
                this.Singer = master.Singer;
                this.LyricsBy = master.LyricsBy;
                this.MusicBy = master.MusicBy;
                this.ArrangedBy = master.ArrangedBy;
                this.Attribute = master.Attribute;
                this.Ability = master.CardAbilityType;

                // Materialized once because the rows feed two dictionaries and the New check;
                // ToDictionary throws if one live has two rows with the same difficulty.
                LiveDifficultyMaster.Row[] liveDifficultyMasters = LiveDifficultyMaster.Select("WHERE live_id = ?", master.Id).ToArray();

                this.Difficulties = liveDifficultyMasters.ToDictionary(d => d.Difficulty, d => new LiveDifficultyInfo(d));

                this.DifficultyIds = liveDifficultyMasters.ToDictionary(d => d.Difficulty, d => d.Id);

                // Every listed category sets LiveBonus, EndAt, RemainingPlayCount and IsUnlock;
                // any other category value throws.
                switch (category)
                {
                    case LiveCategory.Permanent:

                        this.LiveBonus = string.Empty;
                        this.EndAt = null;
                        this.RemainingPlayCount = null;

                        // ストーリーチャプター解放によってアンロック
                        this.IsUnlock = Constant.InitialLiveId == this.LiveId;
                        // A permanent live starts unlocked only when it is the initial live;
                        // otherwise it unlocks once the user has read the last episode of a story
                        // main part carrying this live. The loop visits every part, not just this
                        // live's.
                        var storyMainPartMasters = StoryMainPartMaster.Select();
                        // Loaded into an array once since it is filtered again for every part.
                        var storyMainMasters = StoryMainMaster.Select().ToArray();

                        // For each part the target is the highest EpisodeNo in its chapter and
                        // part; Last throws when a part has no episode rows. Example: for a part
                        // with episodes 1, 2 and 3, a ReadEpisodeNo of 3 unlocks its live and 2
                        // does not.
                        foreach (var storyMainPartMaster in storyMainPartMasters)
                        {
                            // 対象パートを読み終わったかどうかを確認
                            var targetEpisode = storyMainMasters
                                .Where(e => e.ChapterNo == storyMainPartMaster.ChapterNo && e.PartNo == storyMainPartMaster.PartNo)
                                .OrderBy(e => e.EpisodeNo)
                                .Last();

                            SelmeVel.Structure.UserStoryMainPart userStoryMainPart = null;

                            // A part the user has no record for is treated as unread.
                            if (SelmeVelDM.UserDM.UserStoryMainPartById.TryGetValue(storyMainPartMaster.Id, out userStoryMainPart))
                            {
                                // そのパートをユーザーが読み終わっていなければ、その上のライブは出さなくて良い
                                // 対象パートを最後まで読み終わっているかつ対象のライブならアンロック
                                if (userStoryMainPart.ReadEpisodeNo == targetEpisode.EpisodeNo && storyMainPartMaster.LiveId == this.LiveId)
                                {
                                    // Never set back to false, so one matching part read to the
                                    // end keeps the live unlocked.
                                    this.IsUnlock = true;
                                }
                            }
                        }

                        break;
                    case LiveCategory.Campaign:
                        // First throws when State.Inst.LiveCampaignList has no campaign for this
                        // live, so campaign lives must be built after that list is stored.
                        LiveCampaign userLiveCampaign = State.Inst.LiveCampaignList.First(x => x.LiveId == this.LiveId);

                        // A campaign without a bonus type gets an empty bonus label.
                        this.LiveBonus = userLiveCampaign.BonusType.HasValue ?
                            LiveCampaignBonusTypeSettingMaster.Get(userLiveCampaign.BonusType.Value).Name :
                            string.Empty;

                        this.EndAt = userLiveCampaign.EndAt;
                        this.RemainingPlayCount = userLiveCampaign.RemainingPlayCount;
                        this.IsUnlock = true;

                        break;
                    case LiveCategory.EventMarathon:

                        // Requires State.Inst.LiveEventMarathon to be set, and the dictionary
                        // indexer throws if the user has no record for that event id.
                        var eventPointBonus = SelmeVelDM.UserDM.UserEventMarathonById[State.Inst.LiveEventMarathon.Id].EventPointBonus;

                        this.LiveBonus = LocaleDM.GetText("live", "ui_View_LiveEvent_LiveEvent_Bonus", eventPointBonus);
                        this.EndAt = null;
                        this.RemainingPlayCount = null;
                        this.IsUnlock = true;

                        break;
                    default:
                        throw new ArgumentOutOfRangeException("category");
                }

                // An unlocked live counts as new until the user has a record for any of its
                // difficulties; a single played difficulty clears the flag. Locked lives are never
                // new.
                if (this.IsUnlock)
                {
                    // Newバッヂ表示ロジック
                    // アンロックしてからそのUserLiveが登録されていなければNewB表示
                    this.IsNew = true;

                    foreach (var liveDifficultyMaster in liveDifficultyMasters)
                    {
                        if (SelmeVelDM.UserDM.UserLiveDifficultyById.ContainsKey(liveDifficultyMaster.Id))
                        {
                            this.IsNew = false;

                            break;
                        }
                    }
                }
                else
                {
                    this.IsNew = false;
                }
            }

            public int LiveId { get; private set; }

            public string JacketImageAssetPath { get; private set; }

            public string Name { get; private set; }

            public string Singer { get; private set; }

            public string LyricsBy { get; private set; }

            public string MusicBy { get; private set; }

            public string ArrangedBy { get; private set; }

            public LiveAttribute? Attribute { get; private set; }

            public Dictionary<LiveDifficulty, LiveDifficultyInfo> Difficulties { get; private set; }

            public bool IsNew { get; private set; }

            public bool IsUnlock { get; private set; }

            public CardAbilityType? Ability { get; private set; }

            public string LiveBonus { get; private set; }

            public long? EndAt { get; private set; }

            public int? RemainingPlayCount { get; private set; }

            /// <summary>
            /// Maps difficulty to the LiveDifficultyMaster row id that keys the user's records.
            /// </summary>
            private Dictionary<LiveDifficulty, int> DifficultyIds { get; set; }

            /// <summary>
            /// Indexing throws KeyNotFoundException for a difficulty this live lacks, so check
            /// Difficulties first; with no user record for the row the result is false.
            /// </summary>
            public bool GetFullCombo(LiveDifficulty difficulty)
            {
                int id = this.DifficultyIds[difficulty];

                return SelmeVelDM.UserDM.UserLiveDifficultyById.Keys.Contains(id) ?
                    SelmeVelDM.UserDM.UserLiveDifficultyById[id].IsFullCombo : false;
            }

            public bool GetPerfectCombo(LiveDifficulty difficulty)
            {
                int id = this.DifficultyIds[difficulty];

                return SelmeVelDM.UserDM.UserLiveDifficultyById.Keys.Contains(id) ?
                    SelmeVelDM.UserDM.UserLiveDifficultyById[id].IsPerfectCombo : false;
            }

            /// <summary>
            /// Counts as cleared only when a record exists and its clear count is nonzero.
            /// </summary>
            public bool GetCleared(LiveDifficulty difficulty)
            {
                int id = this.DifficultyIds[difficulty];

                return SelmeVelDM.UserDM.UserLiveDifficultyById.Keys.Contains(id) ?
                    SelmeVelDM.UserDM.UserLiveDifficultyById[id].ClearCount != 0 : false;
            }
        }

        /// <summary>
        /// Name, attribute and ability of one live plus its campaign bonus name; Bonus stays null
        /// unless a campaign for the live exists and has a bonus type.
        /// </summary>
        public class LiveInfo
        {
            public LiveInfo(int liveId)
            {
                LiveMaster.Row master = LiveMaster.Get(liveId);

                this.Name = master.Name;
                this.Attribute = master.Attribute;
                this.Ability = master.CardAbilityType;

                // FirstOrDefault is used here, so a live without a campaign simply gets no bonus
                // instead of throwing as UserLive does.
                LiveCampaign campaign = State.Inst.LiveCampaignList.FirstOrDefault(x => x.LiveId == liveId);

                if (campaign != null)
                {
                    LiveCampaignBonusType? bonusType = campaign.BonusType;

                    if (bonusType != null)
                    {
                        this.Bonus = LiveCampaignBonusTypeSettingMaster.Get(bonusType.Value).Name;
                    }
                }
            }

            public string Name { get; private set; }

            public LiveAttribute Attribute { get; private set; }

            public CardAbilityType? Ability { get; private set; }

            public string Bonus { get; private set; }
        }

        /// <summary>
        /// Per-difficulty values copied from a LiveDifficultyMaster row; ConsumeLivePoint is
        /// compared with the user's points in IsPlayLiveMusic and ClearRewardId selects the rows in
        /// GetLiveRewards.
        /// </summary>
        public class LiveDifficultyInfo
        {
            public LiveDifficultyInfo(LiveDifficultyMaster.Row liveDifficultyMaster)
            {
                this.ConsumeLivePoint = liveDifficultyMaster.LivePoint;
                this.DifficultyLevel = liveDifficultyMaster.DifficultyNum;
                this.ClearRewardId = liveDifficultyMaster.ClearRewardId;
            }

            public int ConsumeLivePoint { get; private set; }

            public int DifficultyLevel { get; private set; }

            public int ClearRewardId { get; private set; }
        }

        /// <summary>
        /// DropRate carries the rarity label built in GetLiveRewards, which may be an empty string.
        /// </summary>
        public class LiveReward
        {
            public LiveReward(IItem reward, string dropRate)
            {
                this.Reward = reward;
                this.DropRate = dropRate;
            }

            public IItem Reward { get; private set; }

            public string DropRate { get; private set; }
        }

        /// <summary>
        /// One achievement stage, achieved when the result meets or passes the condition. Example:
        /// a result of 120000 against a condition of 100000 is achieved, and exactly 100000 is
        /// achieved too.
        /// </summary>
        public class LiveAchievement
        {
            public LiveAchievement(int result, string conditionLabel, int condition, LiveAchievementStage stage, RewardItem reward)
            {
                var comboResult = result;

                this.ConditionLabel = conditionLabel;
                this.Condition = condition;
                this.Reward = reward;
                this.IsAchieved = comboResult >= condition;
                this.Stage = stage;
                // RankIndex is the numeric stage value minus one; for example a stage with value 3
                // gives 2.
                this.RankIndex = (int)stage - 1;
            }

            public int RankIndex { get; private set; }

            public string ConditionLabel { get; private set; }

            public int Condition { get; private set; }

            public RewardItem Reward { get; private set; }

            public bool IsAchieved { get; private set; }

            /// <summary>
            /// ライブ達成度リストではステージ情報が必要になる。
            /// ステージの情報はUserLiveAchievementでは取得に負荷がかかるので、
            /// 即席で追加した。
            /// </summary>
            /// <value>The stage.</value>
            public LiveAchievementStage Stage { get; private set; }
        }

        /// <summary>
        /// Loads the user's best results for one difficulty and builds, for every stage except
        /// Unknown, one score, one combo and one clear-count achievement with its condition and
        /// reward item. Without a user record all results stay zero, so only stages whose condition
        /// is zero or below count as achieved.
        /// </summary>
        public class UserLiveAchievement
        {
            public UserLiveAchievement(LiveDifficultyMaster.Row liveDifficultyMaster)
            {
                this.HighScoreAchievements = new List<LiveAchievement>();
                this.MaxComboAchievements = new List<LiveAchievement>();
                this.ClearCountAchievements = new List<LiveAchievement>();

                // Both masters are keyed by stage and type; ToDictionary throws on a duplicate
                // pair, and the indexers in the loop throw when any stage and type pair is
                // missing.
                var achievementMasters = LiveAchievementConditionMaster.Select("WHERE live_difficulty_id = ?", liveDifficultyMaster.Id)
                    .ToDictionary(s => Tuple.Create(s.Stage, s.Type));

                var achievementRewardMasters = LiveAchievementRewardMaster.Select("WHERE achievement_reward_id = ?", liveDifficultyMaster.AchievementRewardId)
                    .ToDictionary(s => Tuple.Create(s.Stage, s.Type));

                // Defaults used when the user has never recorded this difficulty.
                this.HighScore = 0;
                this.MaxCombo = 0;
                this.ClearCount = 0;
                this.IsFullCombo = false;
                this.IsPerfectCombo = false;

                if (SelmeVelDM.UserDM.UserLiveDifficultyById.ContainsKey(liveDifficultyMaster.Id))
                {
                    var userLiveDifficulty = SelmeVelDM.UserDM.UserLiveDifficultyById[liveDifficultyMaster.Id];

                    this.HighScore = userLiveDifficulty.MaxScore;
                    this.MaxCombo = userLiveDifficulty.MaxCombo;
                    this.ClearCount = userLiveDifficulty.ClearCount;
                    this.IsFullCombo = userLiveDifficulty.IsFullCombo;
                    this.IsPerfectCombo = userLiveDifficulty.IsPerfectCombo;
                }

                foreach (LiveAchievementStage stage in Enum.GetValues(typeof(LiveAchievementStage)))
                {
                    // Unknown gets no entry in any of the three lists, so the lists hold one entry
                    // per remaining stage.
                    if (stage == LiveAchievementStage.Unknown)
                    {
                        continue;
                    }

                    var highScoreAchievementRewardMaster = achievementRewardMasters[Tuple.Create(stage, LiveAchievementType.Score)];

                    // The reward is cast to RewardItem, which throws if ToIItem returns some other
                    // IItem type.
                    this.HighScoreAchievements.Add(new LiveAchievement(
                        this.HighScore,
                        LocaleDM.GetText("live", "live_achievemet_score_en"),
                        achievementMasters[Tuple.Create(stage, LiveAchievementType.Score)].Condition,
                        stage,
                        (RewardItem)SelmeVelDM.ItemDM.ToIItem(
                            highScoreAchievementRewardMaster.ItemType,
                            highScoreAchievementRewardMaster.ItemId,
                            highScoreAchievementRewardMaster.ItemGrade,
                            highScoreAchievementRewardMaster.ItemAmount)));

                    var maxComboAchievementRewardMaster = achievementRewardMasters[Tuple.Create(stage, LiveAchievementType.Combo)];

                    this.MaxComboAchievements.Add(new LiveAchievement(
                        this.MaxCombo,
                        LocaleDM.GetText("live", "live_achievemet_combo_en"),
                        achievementMasters[Tuple.Create(stage, LiveAchievementType.Combo)].Condition,
                        stage,
                        (RewardItem)SelmeVelDM.ItemDM.ToIItem(
                            maxComboAchievementRewardMaster.ItemType,
                            maxComboAchievementRewardMaster.ItemId,
                            maxComboAchievementRewardMaster.ItemGrade,
                            maxComboAchievementRewardMaster.ItemAmount)));

                    var clearCountAchievementRewardMaster = achievementRewardMasters[Tuple.Create(stage, LiveAchievementType.Clear)];

                    this.ClearCountAchievements.Add(new LiveAchievement(
                        this.ClearCount,
                        LocaleDM.GetText("live", "live_achievemet_clear_en"),
                        achievementMasters[Tuple.Create(stage, LiveAchievementType.Clear)].Condition,
                        stage,
                        (RewardItem)SelmeVelDM.ItemDM.ToIItem(
                            clearCountAchievementRewardMaster.ItemType,
                            clearCountAchievementRewardMaster.ItemId,
                            clearCountAchievementRewardMaster.ItemGrade,
                            clearCountAchievementRewardMaster.ItemAmount)));
                }

                // Starts at RankE and keeps the rank with the highest condition not above the high
                // score. Example: conditions 10000, 30000 and 50000 with a high score of 42000
                // pick the 30000 rank, while 5000 keeps RankE; ToDictionary throws if two rows
                // share a rank.
                this.MaxRank = LiveScoreRank.RankE;

                var masters = LiveScoreConditionMaster.Select("WHERE live_difficulty_id = ? ORDER BY condition ASC", liveDifficultyMaster.Id)
                    .ToDictionary(m => m.ScoreRank, m => m.Condition);

                foreach (var master in masters.OrderByDescending(e => e.Value))
                {
                    if (master.Value <= this.HighScore)
                    {
                        this.MaxRank = master.Key;

                        break;
                    }
                }
            }

            public List<LiveAchievement> HighScoreAchievements { get; private set; }

            public List<LiveAchievement> MaxComboAchievements { get; private set; }

            public List<LiveAchievement> ClearCountAchievements { get; private set; }

            public int HighScore { get; private set; }

            public int MaxCombo { get; private set; }

            public int ClearCount { get; private set; }

            public bool IsFullCombo { get; private set; }

            public bool IsPerfectCombo { get; private set; }

            private LiveScoreRank MaxRank { get; set; }
        }

        /// <summary>
        /// ライブの追加条件をまとめたクラス
        /// </summary>
        public class UserLiveUnlockCondition
        {
            /// <summary>
            /// The message is formatted with the live name and the chapter number, story name and
            /// actor of the first story main part carrying this live; First throws when no part
            /// carries it.
            /// </summary>
            public UserLiveUnlockCondition(UserLive userLive)
            {
                this.Title = LocaleDM.GetText("live", "ui_live_unlock_condition_title");
                
                var liveMaster = LiveMaster.Get(userLive.LiveId);

                // ライブ開放条件に関するパートマスターの取得
                // 仕様的に1ライブ1パートなのでこの形で問題無い
                var storyMainPartMaster = StoryMainPartMaster.Select("WHERE live_id = ?", liveMaster.Id).First();

                this.Message = LocaleDM.GetText("live", "ui_live_unlock_condition_message", liveMaster.Name, storyMainPartMaster.ChapterNo, storyMainPartMaster.StoryName, storyMainPartMaster.Actor);
            }

            public string Title { get; private set; }

            public string Message { get; private set; }
        }

        /// <summary>
        /// Built after a play from State.Inst.LiveResultState. For score, combo and clear count it
        /// lists the stages whose condition lies above the previous value and at or below the new
        /// one, then builds one reward message. When the difficulty has no achievement reward id
        /// the constructor returns early, leaving the lists, Message and UserLiveAchievement null,
        /// and HasNewReward then returns false.
        /// </summary>
        public class JustNowAchievedLiveAchievements
        {
            public JustNowAchievedLiveAchievements()
            {
                // 今回のプレイ難易度ID取得
                int liveId = State.Inst.LiveResultState.LiveId;
                LiveDifficulty difficulty = State.Inst.LiveResultState.LiveDifficulty;
                LiveDifficultyMaster.Row liveDifficultyMaster = LiveDifficultyMaster.Get(liveId, difficulty);

                // 達成度報酬IDが存在しなければ表示しない
                if (liveDifficultyMaster.AchievementRewardId == null)
                {
                    return;
                }

                this.HighScoreAchivements = new List<LiveAchievementStage>();
                this.MaxComboAchivements = new List<LiveAchievementStage>();
                this.ClearCountAchivements = new List<LiveAchievementStage>();

                // Loaded from the stored user records, which supply the clear count and the
                // per-stage achieved flags used in the filters below.
                this.UserLiveAchievement = GetUserLiveAchievement(liveId, difficulty);

                // This play's score and combo come from the result state, which also holds the
                // earlier bests, so nothing is recomputed here.
                int hightScore = State.Inst.LiveResultState.Score;
                int maxCombo = State.Inst.LiveResultState.MaxCombo;
                int clearCount = this.UserLiveAchievement.ClearCount;

                int beforeHightScore = State.Inst.LiveResultState.BeforeHighScore;
                int beforeMaxCombo = State.Inst.LiveResultState.BeforeMaxCombo;

                // クリア回数はClearCountの値が前回のライブでのクリア回数となるので-1する
                int beforeClearCount = clearCount - 1;

                AchievementsMasterRows = LiveAchievementConditionMaster.Select("WHERE live_difficulty_id = ?", liveDifficultyMaster.Id);

                // Score and combo stages are searched only when the play beat the earlier best;
                // otherwise no condition can lie above the old value and at or below the new one.
                if (hightScore > beforeHightScore)
                {
                    // The cast holds because the list was created as a List just above.
                    CreateJsutNowAchievedStageList(
                        (List<LiveAchievementStage>)this.HighScoreAchivements,
                        AchievementsMasterRows,
                        LiveAchievementType.Score,
                        this.UserLiveAchievement.HighScoreAchievements,
                        hightScore,
                        beforeHightScore);
                }

                if (maxCombo > beforeMaxCombo)
                {
                    CreateJsutNowAchievedStageList(
                        (List<LiveAchievementStage>)this.MaxComboAchivements,
                        AchievementsMasterRows,
                        LiveAchievementType.Combo,
                        this.UserLiveAchievement.MaxComboAchievements,
                        maxCombo,
                        beforeMaxCombo);
                }

                // Clear count is searched on every call, comparing the count with the count minus
                // one. Example: with a count of 10, a stage with condition 10 is reported and one
                // with condition 5 is not.
                CreateJsutNowAchievedStageList(
                    (List<LiveAchievementStage>)this.ClearCountAchivements,
                    AchievementsMasterRows,
                    LiveAchievementType.Clear,
                    this.UserLiveAchievement.ClearCountAchievements,
                    clearCount,
                    beforeClearCount);

                // ダイアログに表示する報酬メッセージの設定
                this.Message = CreateAllMessage();
            }

            public IList<LiveAchievementStage> HighScoreAchivements { get; private set; }

            public IList<LiveAchievementStage> MaxComboAchivements { get; private set; }

            public IList<LiveAchievementStage> ClearCountAchivements { get; private set; }

            public string Message { get; private set; }

            /// <summary>
            /// Condition rows of the played difficulty, loaded once and shared by all three stage
            /// searches.
            /// </summary>
            private IEnumerable<LiveAchievementConditionMaster.Row> AchievementsMasterRows { get; set; }

            private UserLiveAchievement UserLiveAchievement { get; set; }

            /// <summary>
            /// False after the early return in the constructor; otherwise true when any of the
            /// three lists holds a stage.
            /// </summary>
            public bool HasNewReward()
            {
                if (this.UserLiveAchievement == null)
                {
                    return false;
                }

                return (this.HighScoreAchivements.Count + this.MaxComboAchivements.Count + this.ClearCountAchivements.Count != 0);
            }

            /// <summary>
            /// Appends to ret the stage of every condition row of the given type that this play
            /// crossed, meaning the previous value is below the condition and the new value reaches
            /// it, and whose stage is also marked achieved in the user's list. Example: previous
            /// best 45000, new score 62000, conditions 30000, 50000 and 70000 report only the 50000
            /// stage.
            /// </summary>
            private void CreateJsutNowAchievedStageList(
                List<LiveAchievementStage> ret,
                IEnumerable<LiveAchievementConditionMaster.Row> achievementsMasterRows,
                LiveAchievementType type,
                List<LiveAchievement> userLiveAchievement,
                int conditionTarget,
                int beforeConditionTarget)
            {
                ret.AddRange(
                    achievementsMasterRows.Where(am =>
                        am.Type == type
                            && beforeConditionTarget < am.Condition
                            && conditionTarget >= am.Condition
                            && userLiveAchievement.Any(
                                a => a.IsAchieved
                                    && a.Stage == am.Stage))
                                            .Select(am => am.Stage));
            }

            /// <summary>
            /// Gathers the reward rows of all newly reached stages, groups them by item type and id
            /// so each item appears once with summed amounts, formats one text per item with the
            /// locale template, then appends a closing locale text. Example: two reached stages
            /// each giving 50 of the same item produce one entry with amount 100.
            /// </summary>
            private string CreateAllMessage()
            {
                string template = LocaleDM.GetText("live", "live_achievemet_message");

                var message = new StringBuilder();

                int liveId = State.Inst.LiveResultState.LiveId;
                LiveDifficulty difficulty = State.Inst.LiveResultState.LiveDifficulty;
                LiveDifficultyMaster.Row liveDifficultyMaster = LiveDifficultyMaster.Get(liveId, difficulty);

                var justNowAchievedRewards = new List<LiveAchievementRewardMaster.Row>();
                // Value does not throw here because the constructor returns before reaching this
                // call when the reward id is null.
                justNowAchievedRewards.AddRange(GetReward(liveDifficultyMaster.AchievementRewardId.Value, this.HighScoreAchivements, LiveAchievementType.Score));
                justNowAchievedRewards.AddRange(GetReward(liveDifficultyMaster.AchievementRewardId.Value, this.MaxComboAchivements, LiveAchievementType.Combo));
                justNowAchievedRewards.AddRange(GetReward(liveDifficultyMaster.AchievementRewardId.Value, this.ClearCountAchivements, LiveAchievementType.Clear));

                message.Append(string.Join(string.Empty,
                                                            justNowAchievedRewards.GroupBy(
                                                                row => new { row.ItemType, row.ItemId })
                                                               .Select(row =>
                                                                                   {
                                                                                       // Type, id and grade are taken from the first row of
                                                                                       // each group; only the amounts of the other rows are
                                                                                       // kept, through the sum.
                                                                                       var reward = (RewardItem)SelmeVelDM.ItemDM.ToIItem(row.First().ItemType, row.First().ItemId, row.First().ItemGrade, row.Sum(x => x.ItemAmount));

                                                                                       // The template receives the inline image tag, name,
                                                                                       // amount and unit; a reward with no amount is
                                                                                       // formatted with 0.
                                                                                       return string.Format(template, reward.InlineImageTag, reward.Name, reward.Amount.HasValue ? reward.Amount.Value : 0, reward.Unit);
                                                                                   })
                                                               .ToArray()));
                // Appended even when no reward text was produced, so the message is never empty.
                message.Append(LocaleDM.GetText("live", "live_achievement_present_box"));
                
                return message.ToString();
            }

            // 今回のプレイで達成したステージの報酬のリストを返す
            private List<LiveAchievementRewardMaster.Row> GetReward(int achievementRewardId, IList<LiveAchievementStage> justNowAchievedStages, LiveAchievementType type)
            {
                var achievementRewardMasterList = new List<LiveAchievementRewardMaster.Row>();

                foreach (var stage in justNowAchievedStages)
                {
                    // One reward row per reached stage, looked up by reward id, type and stage; an
                    // empty stage list yields an empty result.
                    achievementRewardMasterList.Add(LiveAchievementRewardMaster.Get(achievementRewardId, type, stage));
                }

                return achievementRewardMasterList;
            }
        }
    }
}
