/*
 * Turns the finished live's result, held in the shared State.Inst.LiveResultState, into objects
 * ready for the live result screen. It joins that state with master tables and with the user data
 * in UserDM. Each static getter builds a new object whose constructor reads the state at that
 * moment, so values reflect whatever the state holds when the getter is called. The nested classes
 * derive display values: judgment totals, progress-gauge fractions from level thresholds, reward
 * amounts without the boost, and the choice of idol voice. Per-card gains subtract the pre-live
 * snapshots kept in the result state from the current UserDM records.
 */
using SelmeVel;
using SelmeVel.Structure;
using Penguin.DM.Dbapi;
using Penguin.DM.SelmeVelDM;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Timers;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Timer = System.Threading.Timer;

namespace Penguin.DM
{
    /// <summary>
    /// Holds no state of its own; every member reads State.Inst.LiveResultState or master data each
    /// time it is called.
    /// </summary>
    public static class LiveResultDM
    {
        /// <summary>
        /// プレイランクのエフェクトパス
        /// </summary>
        public static string ScoreRankEffectPath
        {
            get { return "Effects/LiveResult/Prefabs/12210400"; }
        }

        /// <summary>
        /// 自己ベストを出したときのエフェクトパス
        /// </summary>
        public static string NewRecordEffectPath
        {
            get { return "Effects/LiveResult/Prefabs/12210300"; }
        }

        /// <summary>
        /// 最大コンボ数を記録したときのエフェクトパス
        /// </summary>
        public static string MaxComboEffectPath
        {
            get { return "Effects/LiveResult/Prefabs/12210500"; }
        }

        /// <summary>
        /// ブーストアイテムを使用したかどうか。
        /// </summary>
        public static bool IsBoosted
        {
            // A magnification of 1 (or less) means no boost. Any integer above 1 counts, matching
            // the below-2 check in GetBonusText.
            get { return State.Inst.LiveResultState.BoostMagnification > 1; }
        }

        public static bool IsLiveEventResult()
        {
            // Only the EventMarathon category counts as an event result; every other category
            // returns false.
            return State.Inst.LiveResultState.LiveCategory == LiveCategory.EventMarathon;
        }

        /// <summary>
        /// Each of these factory methods returns a new instance on every call, so two calls made
        /// around a state change can disagree.
        /// </summary>
        public static BackgroundTheme GetBackgroundImageAssetTheme()
        {
            return new BackgroundTheme();
        }

        public static LiveInfo GetLiveInfo()
        {
            return new LiveInfo();
        }

        public static LiveScore GetLiveScore()
        {
            return new LiveScore();
        }

        public static UserExpInfo GetUserExpInfo()
        {
            return new UserExpInfo();
        }

        public static LevelUpExpTable GetLevelUpExpTable(int level)
        {
            return new LevelUpExpTable(level);
        }

        public static CardLevelUpExpTable GetCardLevelUpExpTable(
            int cardId, int cardUserId, int level)
        {
            return new CardLevelUpExpTable(cardId, cardUserId, level);
        }

        public static IdolLovePointTable GetIdolLovePointTable(int cardId, int level)
        {
            return new IdolLovePointTable(cardId, level);
        }

        public static SupporterInfo GetSupporterInfo()
        {
            // Returns null when the live had no supporter, so callers must null-check. The
            // SupporterInfo constructor also guards the same case.
            return (State.Inst.LiveResultState.LiveSupporter != null
                        ? new SupporterInfo()
                        : null);
        }

        public static IList<RewardItem> GetRewardItem()
        {
            // Produces one RewardItem per clear reward and keeps their order. An empty reward list
            // gives an empty list.
            return State.Inst.LiveResultState.Reward.ClearRewardList
                        .Select(i => new RewardItem(i))
                        .ToList();
        }

        public static string GetBonusText()
        {
            // Integer magnification below 2 yields an empty string; a magnification of 3, for
            // example, is passed into the localized bonus template.
            int magnification = State.Inst.LiveResultState.BoostMagnification;
            if (magnification < 2) {
                return string.Empty;
            }

            return LocaleDM.GetText("live", "ui_View_LiveResult_ConsumeLivePointBonus_1", magnification);
        }

        public static List<RewardEffectDM.RewardEffectInfo> GetUniqueCardMaxLevelRewards()
        {
            var list = new List<RewardEffectDM.RewardEffectInfo>();

            // Adds one entry per card id that reached max level, and repeated ids give repeated
            // entries. The text combines the rarity text, idol name, card name and the fixed coin
            // reward, and every entry uses the same coin thumbnail.
            foreach (var cardId in State.Inst.LiveResultState.LevelMaxCardList) {
                CardMaster.Row           card  = CardMaster.Get(cardId);
                IdolMaster.Row           idol  = IdolMaster.Get(card.IdolId);
                CardRaritySettingMaster.Row rarity = CardRaritySettingMaster.Get(card.Rarity);
                string itemName = ItemDM.GetCardItemNameWithRarity(rarity.RarityText,
                                                                      idol.Name,
                                                                      card.Name);

                list.Add(new RewardEffectDM.RewardEffectInfo(
                             LocaleDM.GetText("card", "card_levelup_max_level_reward", itemName, Constant.CardMaxLevelRewardSnsCoin),
                             Constant.SnsCoinThumbnailAssetPath
                             ));
            }

            return list;
        }

        public static LiveResultDeckInfo GetDeckInfo()
        {
            return new LiveResultDeckInfo();
        }

        public static bool IsAuto()
        {
            return State.Inst.LiveResultState.IsAuto;
        }

        public static LeaderIdolInfo GetLeaderIdolInfo()
        {
            return new LeaderIdolInfo();
        }

        public static string GetLiveDifficultyName(LiveDifficulty difficulty)
        {
            // The display name comes straight from the difficulty settings row for the given
            // difficulty.
            return LiveDifficultySettingMaster.Get(difficulty).DifficultyName;
        }

        public static SoundCueInfo GetUserLevelUpVoiceCueInfo()
        {
            // The voice belongs to the idol of the result card, the same idol LiveScore treats as
            // leader.
            int idolId = CardMaster.Get(State.Inst.LiveResultState.ResultCardId).IdolId;
            return IdolVoiceDM.ChooseSoundCueInfo(VoiceScene.UserLevelUp,
                                                    idolId);
        }

        public static SoundCueInfo GetScoreNewRecordVoiceCueInfo()
        {
            int idolId = CardMaster.Get(State.Inst.LiveResultState.ResultCardId).IdolId;
            return IdolVoiceDM.ChooseSoundCueInfo(VoiceScene.LiveResultHighScore,
                                                    idolId);
        }

        /// <summary>
        /// Maps each of the six ranks S to E to its sound event. Any other value throws a plain
        /// Exception, which propagates out of the LiveScore constructor.
        /// </summary>
        private static SoundEvent GetRankSE(LiveScoreRank liveScoreRank)
        {
            if (liveScoreRank == LiveScoreRank.RankS) {
                return SoundEvent.LiveResultPlayScoreRankS;
            }

            if (liveScoreRank == LiveScoreRank.RankA) {
                return SoundEvent.LiveResultPlayScoreRankA;
            }

            if (liveScoreRank == LiveScoreRank.RankB) {
                return SoundEvent.LiveResultPlayScoreRankB;
            }

            if (liveScoreRank == LiveScoreRank.RankC) {
                return SoundEvent.LiveResultPlayScoreRankC;
            }

            if (liveScoreRank == LiveScoreRank.RankD) {
                return SoundEvent.LiveResultPlayScoreRankD;
            }

            if (liveScoreRank == LiveScoreRank.RankE) {
                return SoundEvent.LiveResultPlayScoreRankE;
            }

            throw new Exception();
        }

        /// <summary>
        /// Picks one of twelve voice scenes: the Singer variants when the leader idol sings this
        /// live, the NoSinger variants otherwise. For example, RankB with leaderIdolMatch false
        /// gives LiveResultNoSingerRankB. Any other rank throws.
        /// </summary>
        private static VoiceScene GetRankVoiceEventType(
            LiveScoreRank liveScoreRank, bool leaderIdolMatch)
        {
            if (liveScoreRank == LiveScoreRank.RankS && leaderIdolMatch) {
                return VoiceScene.LiveResultSingerRankS;
            }

            if (liveScoreRank == LiveScoreRank.RankA && leaderIdolMatch) {
                return VoiceScene.LiveResultSingerRankA;
            }

            if (liveScoreRank == LiveScoreRank.RankB && leaderIdolMatch) {
                return VoiceScene.LiveResultSingerRankB;
            }

            if (liveScoreRank == LiveScoreRank.RankC && leaderIdolMatch) {
                return VoiceScene.LiveResultSingerRankC;
            }

            if (liveScoreRank == LiveScoreRank.RankD && leaderIdolMatch) {
                return VoiceScene.LiveResultSingerRankD;
            }

            if (liveScoreRank == LiveScoreRank.RankE && leaderIdolMatch) {
                return VoiceScene.LiveResultSingerRankE;
            }

            if (liveScoreRank == LiveScoreRank.RankS && !leaderIdolMatch) {
                return VoiceScene.LiveResultNoSingerRankS;
            }

            if (liveScoreRank == LiveScoreRank.RankA && !leaderIdolMatch) {
                return VoiceScene.LiveResultNoSingerRankA;
            }

            if (liveScoreRank == LiveScoreRank.RankB && !leaderIdolMatch) {
                return VoiceScene.LiveResultNoSingerRankB;
            }

            if (liveScoreRank == LiveScoreRank.RankC && !leaderIdolMatch) {
                return VoiceScene.LiveResultNoSingerRankC;
            }

            if (liveScoreRank == LiveScoreRank.RankD && !leaderIdolMatch) {
                return VoiceScene.LiveResultNoSingerRankD;
            }

            if (liveScoreRank == LiveScoreRank.RankE && !leaderIdolMatch) {
                return VoiceScene.LiveResultNoSingerRankE;
            }

            throw new Exception();
        }

        /// <summary>
        /// Snapshot of the live's identity and master attributes, read at construction.
        /// </summary>
        public class LiveInfo
        {
            public LiveInfo()
            {
                Difficulty     = State.Inst.LiveResultState.LiveDifficulty;
                LiveId         = State.Inst.LiveResultState.LiveId;
                // The master row is looked up by the live id stored in the result state.
                // Attribute, name, jacket path and ability all come from this one row.
                LiveMaster.Row live = LiveMaster.Get(State.Inst.LiveResultState.LiveId);
                Attribute       = live.Attribute;
                Name            = live.Name;
                JacketAssetPath = live.JacketImageAssetPath;
                Ability         = live.CardAbilityType;
            }

            public int LiveId { get; private set; }
            public LiveDifficulty Difficulty { get; private set; }
            public LiveAttribute Attribute { get; private set; }
            public CardAbilityType? Ability { get; private set; } // 無い場合はnull
            public string Name { get; private set; }
            public string JacketAssetPath { get; private set; }
        }

        /// <summary>
        /// Holds the score, rank, judgment counts and chosen feedback sounds for the result. All
        /// values are computed once in the constructor.
        /// </summary>
        public class LiveScore
        {
            public LiveScore()
            {
                Score        = State.Inst.LiveResultState.Score;
                BeforeHighScore = State.Inst.LiveResultState.BeforeHighScore;
                Rank          = State.Inst.LiveResultState.Rank;
                MaxCombo      = State.Inst.LiveResultState.MaxCombo;
                IsFullCombo   = State.Inst.LiveResultState.IsFullCombo;

                // Every judgment total adds its plain entry and its ScoreUp entry; for example,
                // Perfect 120 plus ScoreUpPerfect 30 gives 150. The dictionary indexer throws if
                // any of the ten keys is absent, so all ten must be present.
                Dictionary<LiveScoreUpType, int> result =
                    State.Inst.LiveResultState.TapScoreUpResult;
                MaxPerfect = result[LiveScoreUpType.Maxperfect] +
                             result[LiveScoreUpType.ScoreUpMaxperfect];
                Perfect = result[LiveScoreUpType.Perfect] +
                          result[LiveScoreUpType.ScoreUpPerfect];
                Great = result[LiveScoreUpType.Great] +
                        result[LiveScoreUpType.ScoreUpGreat];
                Ok = result[LiveScoreUpType.Ok] +
                     result[LiveScoreUpType.ScoreUpOk];
                Miss = result[LiveScoreUpType.Miss] +
                       result[LiveScoreUpType.ScoreUpMiss];
                // Computed before the voice choice, so an unknown rank throws here first.
                RankSE = SoundDM.GetCueInfo(GetRankSE(Rank));
                LiveDifficultyMaster.Row liveDifficulty
                    = LiveDifficultyMaster.Get(State.Inst.LiveResultState.LiveId, State.Inst.LiveResultState.LiveDifficulty);
                // A clear count of exactly 1 marks the first clear. A high score additionally
                // needs more than one clear, so a first clear is never a high score even when the
                // score beats BeforeHighScore. With ClearCount 3, Score 500000 and BeforeHighScore
                // 480000, IsHighScore is true.
                IsFirstClear  = UserDM.UserLiveDifficultyById[liveDifficulty.Id].ClearCount == 1;
                IsHighScore   =
                    UserDM.UserLiveDifficultyById[liveDifficulty.Id].ClearCount > 1 &&
                    Score > BeforeHighScore;

                // Idol ids linked to this live through a parameterized query. The sequence is
                // enumerated lazily when Contains runs below.
                IEnumerable<int> liveIdolIds = LiveIdolSetMaster
                     .Select("WHERE live_id = ?",
                             State.Inst.LiveResultState.LiveId)
                     .Select(l => l.IdolId);
                int leaderIdolId
                    = CardMaster.Get(State.Inst.LiveResultState.ResultCardId).IdolId;

                // True when the result card's idol is one of the live's idols; this selects the
                // Singer or NoSinger voice scenes.
                bool leaderIdolMatch = liveIdolIds.Contains(leaderIdolId);

                // Only one voice is requested per result. A high score asks for the high-score
                // voice and leaves RankCueInfo null; otherwise the rank voice is requested and
                // HighScoreCueInfo is null.
                HighScoreCueInfo = IsHighScore
                                       ? IdolVoiceDM
                                             .ChooseSoundCueInfo(
                                                 VoiceScene.LiveResultHighScore,
                                                 leaderIdolId)
                                       : null;
                RankCueInfo = IsHighScore
                                  ? null
                                  : IdolVoiceDM
                                        .ChooseSoundCueInfo(
                                            GetRankVoiceEventType(Rank, leaderIdolMatch),
                                            leaderIdolId);
            }

            public int Score { get; private set; }
            public int BeforeHighScore { get; private set; }
            public bool HighScoreUpdated { get; private set; }
            public LiveScoreRank Rank { get; private set; }
            public int MaxCombo { get; private set; }
            public bool IsFullCombo { get; private set; }
            public int MaxPerfect { get; private set; }
            public int Perfect { get; private set; }
            public int Great { get; private set; }
            public int Ok { get; private set; }
            public int Miss { get; private set; }
            public SoundCueInfo RankSE { get; private set; }
            public SoundCueInfo RankCueInfo { get; private set; }
            public bool IsFirstClear { get; private set; }
            public bool IsHighScore { get; private set; }
            public SoundCueInfo HighScoreCueInfo { get; private set; }
        }

        /// <summary>
        /// One clear reward prepared for display: the item, its rarity, the reward-type icon, and
        /// the amount before boosting.
        /// </summary>
        public class RewardItem
        {
            public RewardItem(ClearReward clearReward)
            {
                // The settings row for the reward type supplies only the icon path; the item
                // itself comes from the reward's own item data.
                LiveClearRewardSettingMaster.Row clearReward2 =
                    LiveClearRewardSettingMaster.Get(clearReward.RewardType);
                Item = ItemDM.ToIItem(clearReward.Item);
                RewardTypeImageAssetPath = clearReward2.RewardTypeImageAssetPath;
                Rarity = ItemDM.GetItemRarity(clearReward.Item.ItemType,
                                              clearReward.Item.ItemId);

                // BaseAmount stays null when the item has no amount. Otherwise it is integer
                // division by the boost magnification, so 300 at ×3 gives 100 and 301 at ×3 also
                // gives 100. The magnification must be nonzero here.
                if (Item.Amount != null) {
                    BaseAmount = Item.Amount /
                                 State.Inst.LiveResultState.BoostMagnification;
                }
            }

            public IItem Item { get; private set; }
            public ItemRarity Rarity { get; private set; }
            public string RewardTypeImageAssetPath { get; private set; }

            /// <summary>
            /// ブースト効果無しの場合の獲得量。
            /// </summary>
            public int? BaseAmount { get; private set; }
        }

        /// <summary>
        /// ユーザー経験値の獲得情報
        /// </summary>
        public class UserExpInfo
        {
            /// <summary>
            /// The gauge shows progress within the pre-live level before this live's exp is added.
            /// ExpToNextLevel is the remainder after the gain, measured to the first level not yet
            /// reached.
            /// </summary>
            public UserExpInfo()
            {
                LiveBeforeLevel = State.Inst.LiveResultState.UserLevelBeforeLive;
                LevelBeforeExp  = State.Inst.LiveResultState.UserExpBeforeLive;
                GainExp         = State.Inst.LiveResultState.Reward.UserGainExp;

                // Total experience after the live. The level walk below compares threshold rows
                // against this sum.
                int totalExp    = LevelBeforeExp + GainExp;
                int levelOffset = 1;
                UserLevelMaster.Row current = UserLevelMaster.Get(LiveBeforeLevel);
                UserLevelMaster.Row next    = UserLevelMaster.Get(LiveBeforeLevel + levelOffset);

                // Example: level 5 at 1000, level 6 at 1500, exp before 1200, gain 500. The gauge
                // is (1200-1000)/(1500-1000) = 0.4. Total is 1700, so 1500-1700 = -200 and the
                // loop moves on. If level 7 is at 2100, ExpToNextLevel becomes 400.
                if (current != null && next != null) {
                    GaugeValue     = (float)(LevelBeforeExp - current.LevelExp) /
                                     (float)(next.LevelExp - current.LevelExp);
                    ExpToNextLevel = next.LevelExp - totalExp;

                    // A result of exactly 0 also advances, because reaching a threshold exactly
                    // counts as reaching that level. GaugeValue is left at its pre-live fraction
                    // unless the table ends.
                    while (ExpToNextLevel <= 0) {
                        ++levelOffset;
                        next = UserLevelMaster.Get(LiveBeforeLevel + levelOffset);
                        // Running past the last level row is treated as max level: the gauge is
                        // full and nothing remains.
                        if (next == null) {
                            GaugeValue     = 1f;
                            ExpToNextLevel = 0;
                            break;
                        }

                        ExpToNextLevel = next.LevelExp - totalExp;
                    }
                }
                else {
                    // A missing row for the starting level or the one after it is treated as
                    // already at max level.
                    GaugeValue     = 1f;
                    ExpToNextLevel = 0;
                }

                // Uses the same boost threshold and text as GetBonusText.
                Bonus = CreateBounusString();
            }

            public int LiveBeforeLevel { get; private set; }
            public int LevelBeforeExp { get; private set; }
            public int GainExp { get; private set; }
            public string Bonus { get; private set; }
            public float GaugeValue { get; private set; }
            public int ExpToNextLevel { get; private set; }

            private string CreateBounusString()
            {
                int magnification = State.Inst.LiveResultState.BoostMagnification;
                if (magnification < 2) {
                    return string.Empty;
                }

                return LocaleDM.GetText("live", "ui_View_LiveResult_ConsumeLivePointBonus_1", magnification);
            }
        }

        /// <summary>
        /// レベルアップに必要な経験値テーブル
        /// </summary>
        public class LevelUpExpTable
        {
            /// <summary>
            /// Returns the exp thresholds for a user level and the level after it. A missing row
            /// yields 0, so NextExpTable 0 means there is no next level.
            /// </summary>
            public LevelUpExpTable(int baseLevel)
            {
                UserLevelMaster.Row current = UserLevelMaster.Get(baseLevel);
                UserLevelMaster.Row next    = UserLevelMaster.Get(baseLevel + 1);
                CurrentExpTable = current != null ? current.LevelExp : 0;
                NextExpTable    = next != null ? next.LevelExp : 0;
            }

            public int CurrentExpTable { get; private set; }
            public int NextExpTable { get; private set; }
        }

        /// <summary>
        /// カードレベルアップに必要な経験値テーブル
        /// </summary>
        public class CardLevelUpExpTable
        {
            /// <summary>
            /// Per-card exp thresholds for a level and the level after it, each 0 when the row is
            /// absent.
            /// </summary>
            public CardLevelUpExpTable(int cardId, int userCardId, int baseLevel)
            {
                CardLevelMaster.Row current =
                    CardLevelMaster.Get(cardId, baseLevel);
                CardLevelMaster.Row next =
                    CardLevelMaster.Get(cardId, baseLevel + 1);
                CurrentExpTable = current != null ? current.Exp : 0;
                NextExpTable    = next != null ? next.Exp : 0;

                // The level cap comes from the card's rarity and its Grade, which is used as the
                // break count. The card is read from UserDM by user card id, so it holds the
                // user's current card record.
                UserCard        beforeUserCard       = UserDM.UserCardById[userCardId];
                CardMaster.Row        beforeCard           = CardMaster.Get(beforeUserCard.CardMasterId);
                int                   beforeCardBreakCount = beforeUserCard.Grade;
                int                   currentCardLimitLv
                    = CardRarityGradeSettingMaster
                      .Get(beforeCard.Rarity, beforeCardBreakCount)
                      .MaxLevel;

                // True when no next-level row exists or when the base level equals the cap. For
                // example, with a cap of 40 and baseLevel 40 this is true even if a row for level
                // 41 exists.
                IsBeginLvMax = NextExpTable == 0 || currentCardLimitLv == baseLevel;
            }

            public int CurrentExpTable { get; private set; }
            public int NextExpTable { get; private set; }
            public bool IsBeginLvMax { get; private set; }
        }

        /// <summary>
        /// ラブレベルアップに必要なラブポイントテーブル
        /// </summary>
        public class IdolLovePointTable
        {
            /// <summary>
            /// Love thresholds depend only on the love level; cardId is not consulted. A missing
            /// row gives 0, as in the other tables.
            /// </summary>
            public IdolLovePointTable(int cardId, int baseLevel)
            {
                IdolLoveLevelMaster.Row current =
                    IdolLoveLevelMaster.Get(baseLevel);
                IdolLoveLevelMaster.Row next =
                    IdolLoveLevelMaster.Get(baseLevel + 1);
                CurrentExpTable = current != null ? current.Love : 0;
                NextExpTable    = next != null ? next.Love : 0;
            }

            public int CurrentExpTable { get; private set; }
            public int NextExpTable { get; private set; }
        }

        public class SupporterInfo : IUserBasic
        {
            /// <summary>
            /// With no supporter every property keeps its default. GetSupporterInfo never builds
            /// this object in that case.
            /// </summary>
            public SupporterInfo()
            {
                var liveSupporter = State.Inst.LiveResultState.LiveSupporter;

                if (liveSupporter != null) {
                    UserId                 = liveSupporter.UserId;
                    Name                   = liveSupporter.Name;
                    Level                  = liveSupporter.Level;
                    LastLogin              = liveSupporter.LastLogin;
                    LeaderSkill            = liveSupporter.LeaderSkill;
                    LeaderCardThumbnail    = liveSupporter.LeaderCardThumbnail;
                    LeaderThemeColor       = liveSupporter.LeaderThemeColor;
                    LeaderLoveLevel        = liveSupporter.LeaderLoveLevel;
                    // Whether a friend request is allowed comes from the result state, not from
                    // the supporter record.
                    CanFriendRequest       = State.Inst.LiveResultState.LiveSupporterCanFriendRequest;
                }
            }

            /// <summary>
            /// サポーターのユーザーID
            /// </summary>
            public int UserId { get; private set; }

            /// <summary>
            /// サポーターのユーザー名
            /// </summary>
            public string Name { get; private set; }

            /// <summary>
            /// サポーターのレベル
            /// </summary>
            public int Level { get; private set; }

            /// <summary>
            /// 最終ログイン日時
            /// </summary>
            public string LastLogin { get; private set; }

            /// <summary>
            /// サポーターのリーダースキルの説明文
            /// </summary>
            public string LeaderSkill { get; private set; }

            /// <summary>
            /// サポーターにフレンド申請できるかどうか
            /// </summary>
            public bool CanFriendRequest { get; private set; }

            /// <summary>
            /// 現在フレンド関係かどうか
            /// </summary>
            public bool IsFriend { get; private set; }

            /// <summary>
            /// リーダーカードのサムネイル画像情報
            /// </summary>
            public CardThumbnailLite LeaderCardThumbnail { get; private set; }

            /// <summary>
            /// リーダーアイドルの色
            /// </summary>
            public RGBA LeaderThemeColor { get; private set; }

            /// <summary>
            /// リーダーカードの好感度レベル
            /// </summary>
            public int LeaderLoveLevel { get; private set; }
        }

        public class LiveResultDeckInfo
        {
            public LiveResultDeckInfo()
            {
                // The result always has exactly MaxDeckCardNum entries, so the deck list must hold
                // at least that many, or indexing fails. Empty slots are handled by
                // LiveResultCard's null-thumbnail branch.
                IList<DeckCard> deckCards = State.Inst.LiveResultState.SelectedDeck.Cards;
                Cards = new LiveResultCard[Constant.MaxDeckCardNum];

                for (int i = 0; i < Constant.MaxDeckCardNum; ++i) {
                    Cards[i] = new LiveResultCard(deckCards[i]);
                }
            }

            public LiveResultCard[] Cards { get; private set; }
        }

        public class LiveResultCard
        {
            /// <summary>
            /// Current values come from UserDM after the live; previous values come from the
            /// before-live snapshots in the result state. Every gain is current minus previous.
            /// </summary>
            public LiveResultCard(DeckCard deckCard)
            {
                // A null thumbnail marks an empty deck slot and takes the default branch.
                CardThumbnail cardThumbnail = deckCard.CardThumbnail;
                if (cardThumbnail != null) {
                    UserCard      currentCard      =  UserDM.UserCardById[cardThumbnail.UserCardId];
                    CardMaster.Row        currentMaster    =  CardMaster.Get(currentCard.CardMasterId);
                    UserIdol      currentIdol      =  UserDM.UserIdolByIdolId[currentMaster.IdolId];
                    UserCard      previousCard     =  State.Inst.LiveResultState.BeforeUserCardById[cardThumbnail.UserCardId];
                    UserIdol      previousIdol     =  State.Inst.LiveResultState.BeforeUserIdolByIdolId[CardMaster.Get(currentCard.CardMasterId).IdolId];

                    UserCardId = cardThumbnail.UserCardId;
                    // Compares the level stored on the deck thumbnail with the card's current
                    // level in UserDM.
                    IsLevelUp  = cardThumbnail.Level != currentCard.Level;

                    GainExp            = currentCard.Exp - previousCard.Exp;
                    GainLove           = currentIdol.Love - previousIdol.Love;
                    BeforeLevelExp     = previousCard.Exp;
                    BeforeLevel        = previousCard.Level;

                    // Progress within the pre-live card level. With base 2000, next 2600 and exp
                    // 2300, the value is (2300-2000)/(2600-2000) = 0.5. Without a next-level row
                    // the card was already at max and the gauge is full.
                    CardLevelMaster.Row beforeCurrent = CardLevelMaster.Get(currentMaster.Id, previousCard.Level + 1);
                    if (beforeCurrent != null) {
                        int beforeBase = CardLevelMaster.Get(currentMaster.Id, previousCard.Level).Exp;
                        BeforeLevelGaugeValue =
                            (previousCard.Exp - beforeBase)*1f/
                            (beforeCurrent.Exp - beforeBase);
                    }
                    else {
                        BeforeLevelGaugeValue = 1f;
                    }

                    BeforeLoveLevel         = previousIdol.LoveLevel;
                    BeforeLove              = previousIdol.Love;

                    // The same calculation for love points: a pre-live level with no next row
                    // shows a full gauge.
                    IdolLoveLevelMaster.Row current = IdolLoveLevelMaster.Get(previousIdol.LoveLevel + 1);
                    if (current != null) {
                        int beforeBase = IdolLoveLevelMaster.Get(previousIdol.LoveLevel).Love;
                        BeforeLoveGaugeValue =
                            (previousIdol.Love - beforeBase)*1f/
                            (current.Love - beforeBase);
                    }
                    else {
                        BeforeLoveGaugeValue = 1f;
                    }

                    IdolMaster.Row idolMaster = IdolMaster.Get(previousIdol.IdolId);
                    ThemeColor            = new RGBA(idolMaster.ThemeColor);

                    // Idol ids start at 1 while gauge indices start at 0, so idol 1 maps to index
                    // 0.
                    IdolGaugeIndex        = previousIdol.IdolId - 1;
                    IdolName              = idolMaster.ResourceIdName;
                    // The idol id is zero-padded to two digits, for example 7 becomes "07".
                    LoveGaugeParticleName = idolMaster.Id.ToString("00");
                    GainLoveText          = LocaleDM.GetText("live", "ui_View_LiveResult_Card_2", GainLove);
                }
                else {
                    // Defaults for an empty slot, with levels starting at 1. ThemeColor,
                    // BeforeLove, BeforeLoveGaugeValue and LoveGaugeParticleName keep their type
                    // defaults.
                    UserCardId                 =  0;
                    IsLevelUp                  =  false;
                    GainExp                    =  0;
                    GainLove                   =  0;
                    BeforeLevelExp             =  0;
                    BeforeLevelGaugeValue      =  0f;
                    BeforeLevel                =  1;
                    BeforeLoveLevel            =  1;

                    IdolGaugeIndex             =  0;
                    IdolName                   =  String.Empty;
                    GainLoveText               =  String.Empty;
                }

                // Set in both branches, so an empty slot carries a null Thumbnail.
                Thumbnail = deckCard.CardThumbnail;
            }

            /// <summary>
            /// アイドルのゲージインデックス
            /// </summary>
            public int IdolGaugeIndex { get; private set; }

            /// <summary>
            /// 使用したカードのUserCardId
            /// </summary>
            public int UserCardId { get; private set; }

            public bool IsLevelUp { get; private set; }
            public int BeforeLevel { get; private set; }
            public int GainExp { get; private set; }
            public int BeforeLevelExp { get; private set; }
            public float BeforeLevelGaugeValue { get; private set; }
            public RGBA ThemeColor { get; private set; }
            public int BeforeLoveLevel { get; private set; }
            public int GainLove { get; private set; }
            public int BeforeLove { get; private set; }
            public float BeforeLoveGaugeValue { get; private set; }
            public CardThumbnail Thumbnail { get; private set; }
            public string IdolName { get; private set; }
            public string LoveGaugeParticleName { get; private set; }
            public string GainLoveText { get; private set; }
        }

        public class LeaderIdolInfo
        {
            public LeaderIdolInfo()
            {
                // Both rows are keyed by the result card id and its image step from the result
                // state.
                CardImageMaster.Row cardImage =
                    CardImageMaster.Get(State.Inst.LiveResultState.ResultCardId,
                                        State.Inst.LiveResultState
                                              .ResultCardImageStep);
                CardImageCenterIdolMaster.Row cardImageCenterIdol =
                    CardImageCenterIdolMaster.Get(State.Inst.LiveResultState.ResultCardId,
                                                  State.Inst.LiveResultState
                                                        .ResultCardImageStep);

                AssetPath       = cardImage.IdolAssetPath;
                // The master stores these values as integers scaled by 10000. For example, 2500
                // becomes 0.25, and a ScaleToFixRate of 10000 becomes a scale of 1.0.
                OffsetX         = cardImageCenterIdol.OffsetXToFixRate / 10000f;
                OffsetY         = cardImageCenterIdol.OffsetYToFixRate / 10000f;
                RotationDegree  = cardImageCenterIdol.DegreeToFixRate / 10000f;
                Scale           = cardImageCenterIdol.ScaleToFixRate / 10000f;
            }

            public string AssetPath { get; private set; }
            public float OffsetX { get; private set; }
            public float OffsetY { get; private set; }
            public float RotationDegree { get; private set; }
            public float Scale { get; private set; }
        }
    }
}
