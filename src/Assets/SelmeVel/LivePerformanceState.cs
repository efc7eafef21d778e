/*
 * Builds the state for one live rhythm-game play. The constructor copies input from an
 * ILivePerformance, reads master tables and saved player settings, and works out speed, the HP
 * threshold, score ranks, effects, voices and tap sounds in one pass. During play the caller reads
 * and writes the public mutable properties (score, HP, combo, flags, volumes). Rank, RankIndex and
 * IsHPLow are recomputed from that state on every read. Three nested helpers keep their own state:
 * TapAccuracyModifier spends counted judgement upgrades, EffectTension turns a stream of
 * judgements into a tension step, and Voice picks voice cues with a seeded random generator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Penguin.DM;
using Penguin.DM.Dbapi;
using static Penguin.DM.LiveLogicDM;
using static Penguin.DM.LiveSupporterSelectDM;

namespace SelmeVel
{
    /// <summary>
    /// Master data and saved settings are read only in the constructor. Each property keeps the
    /// value read at that time until a caller sets it through a public setter.
    /// </summary>
    public class LivePerformanceState
    {
        /// <summary>
        /// IsHPLow is true only while HP is strictly below this value. It is set once from
        /// InitialHP in the constructor, so later changes to HP or InitialHP never move it.
        /// </summary>
        private int hpLowThreshold;

        /// <summary>
        /// Preconditions: NoteInfoList must hold at least one note, because reading its last
        /// element and taking Max of the track indices both throw on an empty list.
        /// ScoreConditionMap must contain a RankE row, because Score starts at that threshold.
        /// Duplicate keys in the score or accuracy master rows make ToDictionary throw
        /// ArgumentException.
        /// </summary>
        public LivePerformanceState(ILivePerformance livePerformance)
        {
            // 最初に設定済として扱うもの
            // スコア定義 (タップスコア)
            TapScoreDictionary = livePerformance.TapscoreDictionary;

            // ノート演出定義
            NoteTapAccuracyModifier = new LivePerformanceState.TapAccuracyModifier();
            // The upgrade budgets from the input are added to the modifier's counters, which start
            // at zero. Modify later spends one unit of a budget for each judgement it changes.
            NoteTapAccuracyModifier.IncrementModifiableNoteCount(SkillEffectType.PoorToGreat, livePerformance.PoorToGreatCount);
            NoteTapAccuracyModifier.IncrementModifiableNoteCount(SkillEffectType.PoorToPerfect, livePerformance.PoorToPerfectCount);

            // LiveDifficultyMaster から取得する情報
            LiveId = livePerformance.LiveDifficultyMaster.LiveId;

            LiveDifficulty = livePerformance.LiveDifficultyMaster.Difficulty;

            LiveCategory = livePerformance.LiveCategory;

            LongNoteHoldParameterUpdateCycle = livePerformance.LiveDifficultyMaster.LongNoteHoldParameterUpdateCycle;

            // 外部入力情報
            CueName = livePerformance.CueName;
            TransactionId = livePerformance.TransactionId;
            // Lists, arrays and dictionaries taken from the input are assigned by reference. This
            // instance and the input share the same objects, so a change made through either one
            // is visible to both.
            NoteInfoList = livePerformance.NoteInfoList;
            SelectedDeck = livePerformance.SelectedDeck;
            LiveSupporter = livePerformance.LiveSupporter;

            ComboBonusActivationCycle = livePerformance.ComboBonusActivationCycle;

            DeckCards = livePerformance.DeckCards;

            CutInInfoGroup = livePerformance.CutInInfoGroup;
            CutInSounds = livePerformance.CutInSounds;

            // Stays 1 when the difficulty is none of the four listed. Otherwise the saved
            // per-difficulty setting is used, or its Constant default when nothing is saved.
            int noteAccelerationBit = 1;
            if (livePerformance.LiveDifficultyMaster.Difficulty == LiveDifficulty.Easy)
            {
                noteAccelerationBit = PeLocalStorage.LiveSettingEasyNoteAcceleration ?? Constant.EasyNoteAccelerationDefault;
            }
            else if (livePerformance.LiveDifficultyMaster.Difficulty == LiveDifficulty.Normal)
            {
                noteAccelerationBit = PeLocalStorage.LiveSettingNormalNoteAcceleration ?? Constant.NormalNoteAccelerationDefault;
            }
            else if (livePerformance.LiveDifficultyMaster.Difficulty == LiveDifficulty.Hard)
            {
                noteAccelerationBit = PeLocalStorage.LiveSettingHardNoteAcceleration ?? Constant.HardNoteAccelerationDefault;
            }
            else if (livePerformance.LiveDifficultyMaster.Difficulty == LiveDifficulty.Pro)
            {
                noteAccelerationBit = PeLocalStorage.LiveSettingProNoteAcceleration ?? Constant.ProNoteAccelerationDefault;
            }
            // A higher setting gives a smaller value. A setting of 1 gives 2000 - 155 = 1845, and
            // a setting of 5 gives 2000 - 775 = 1225.
            LiveSpeed = 2000 - (155 * noteAccelerationBit);

            // 計算で求まる情報
            // ボイスを設定する
            LiveVoice = new Voice(livePerformance.UIRandomSeed, DeckCards);
            // Takes the tap time of the last list entry, not the largest tap time. It equals the
            // final note's time only when NoteInfoList is in tap order.
            PreFullComboVoiceEventTime = livePerformance.NoteInfoList[livePerformance.NoteInfoList.Count - 1].TapTime -
                                         Constant.LivePreFullComboVoiceOffset;

            // 緊張感設定
            LiveDifficultySettingMaster.Row liveDifficultySetting = LiveDifficultySettingMaster.Get(LiveDifficulty);
            // The difficulty setting supplies how many good judgements raise the tension step and
            // how many bad judgements lower it.
            LiveEffectTension = new LivePerformanceState.EffectTension(
                liveDifficultySetting.TensionStepIncrementAccuracyCount,
                liveDifficultySetting.TensionStepDecrementAccuracyCount);

            // エフェクトパス設定
            EffectTimelinePath = livePerformance.LiveMaster.EffectTimelineAssetPath;
            BeforeLiveEffectParameterPath = livePerformance.LiveMaster.BeforeLiveEffectParameterAssetPath;

            // A single ambient effect row per live id supplies both the weak path and the strong
            // path.
            LiveAmbientEffectMaster.Row ambientEffect = LiveAmbientEffectMaster.Get(LiveId);
            WeakAmbientEffectPath = ambientEffect.EffectWeakPath;
            StrongAmbientEffectPath = ambientEffect.EffectStrongPath;

            // ノートエフェクト設定
            NoteEffectMap = new Dictionary<LiveNoteEffect, NoteEffect>();
            IList<LiveNoteEffectMappingMaster.Row> noteEffectMappings =
                LiveNoteEffectMappingMaster.Select("WHERE live_id = ?", LiveId).ToList();
            // Only the first mapping row for each note effect type is used, and later rows of the
            // same type are skipped. The query has no ORDER BY, so when duplicates exist the
            // chosen row depends on the order the rows come back.
            foreach (LiveNoteEffectMappingMaster.Row row in noteEffectMappings)
            {
                if (NoteEffectMap.ContainsKey(row.NoteEffectType))
                {
                    continue;
                }

                // Each distinct effect type costs one extra master lookup, by the mapping's
                // NoteEffectId.
                LiveNoteEffectMaster.Row noteEffectRow = LiveNoteEffectMaster.Get(row.NoteEffectId);
                NoteEffectMap.Add(
                    row.NoteEffectType,
                    new NoteEffect(noteEffectRow));
            }

            // スコア設定
            ScoreConditionMap =
                LiveScoreConditionMaster.Select("WHERE live_difficulty_id = ? ORDER BY condition ASC", livePerformance.LiveDifficultyMaster.Id)
                .ToDictionary(m => m.ScoreRank, m => m.Condition);
            // Accuracy rows are keyed by judgement for the current difficulty. The ORDER BY in the
            // score query above does not matter for lookups, because Rank sorts the thresholds
            // itself.
            TapAccuracyMap = LiveTapAccuracyMapMaster.Select("WHERE live_difficulty = ?", livePerformance.LiveDifficultyMaster.Difficulty)
                .ToDictionary(m => m.Accuracy, m => m);

            // Score starts at the RankE threshold rather than at zero. If there is no RankE row,
            // this throws KeyNotFoundException.
            Score = ScoreConditionMap[LiveScoreRank.RankE];
            ScoreIncrement = null;
            // One slot per lane, indexed by TrackIndex. For example, notes on tracks 0 to 4 give
            // an array of length 5.
            LongNoteBandScoreIncrements = new int[NoteInfoList.Select(n => n.TrackIndex).Max() + 1];

            IsAuto = livePerformance.IsAuto;

            int maxMusicHp;
            // HP and InitialHP always start equal. The tutorial uses a fixed constant in place of
            // the difficulty's InitialHp.
            if (TutorialMainPlayDM.IsTutorial() == true)
            {
                maxMusicHp = Constant.TutorialMaxHP;

                HP = maxMusicHp;
                InitialHP = maxMusicHp;
            }
            else
            {
                maxMusicHp = livePerformance.LiveDifficultyMaster.InitialHp;

                HP = maxMusicHp;
                InitialHP = maxMusicHp;
            }

            RecoveryTime = -1;

            // The threshold is InitialHP times the ratio, divided by 10000 and rounded up to a
            // whole number. The product is formed in long, so a large HP times the ratio cannot
            // overflow int before the division.
            hpLowThreshold = (int) Ceiling(
                (long) InitialHP * (long) Constant.LiveHPLowRatioThreshold,
                10000,
                1);

            // Idol ids are turned into strings so they can be joined into the IN list of the next
            // query.
            string[] musicIdols = LiveIdolSetMaster.Select("WHERE live_id = ?", LiveId)
                .Select(r => r.IdolId.ToString())
                .ToArray();

            // Names come back in the order IdolMaster returns them, which is not necessarily the
            // order of the idol set rows.
            MusicIdolNames = IdolMaster.Select(string.Format("WHERE id IN ({0})", string.Join(",", musicIdols)))
                .Select(r => r.ResourceIdName)
                .ToArray();

            Combo = 0;
            MaxCombo = 0;
            // Both flags start true. Nothing in this class clears them afterwards; any change
            // comes through their public setters.
            IsFullCombo = true;
            IsFullPerfect = true;

            CardCutInCount = 0;
            CardCutInPattern = 0;

            IsLiveSuccess = false;

            // Puts a zero in for every LiveScoreUpType, so callers can add to any entry without
            // checking that the key exists.
            TapScoreUpResult = Enum.GetValues(typeof(LiveScoreUpType))
                .Cast<LiveScoreUpType>()
                .ToDictionary(k => k, v => 0);

            // The volumes are float values copied once here. Later volume changes in SoundDM are
            // not reflected unless these properties are set again.
            MusicVolume = SoundDM.GetVolume(SoundCategory.LiveMusic);
            SeVolume = SoundDM.GetVolume(SoundCategory.LiveSe);
            TapSeVolume = SoundDM.GetVolume(SoundCategory.LiveTapSe);
            VoxVolume = SoundDM.GetVolume(SoundCategory.LiveVox);

            // The saved tap sound choice is cast to TapSeType, falling back to the Constant
            // default when nothing is saved. One master row supplies all four cues.
            LiveTapSeMaster.Row tapSeRow = LiveTapSeMaster.Get((TapSeType) (PeLocalStorage.LiveSettingTapSeType ?? Constant.TapSeTypeDefault));
            TapPerfectSE = SoundCueInfo.SelmeVelCreate(tapSeRow.PerfectCue);
            TapGreatSE = SoundCueInfo.SelmeVelCreate(tapSeRow.GreatCue);
            TapOKSE = SoundCueInfo.SelmeVelCreate(tapSeRow.OkCue);
            TapHoldSE = SoundCueInfo.SelmeVelCreate(tapSeRow.HoldCue);

            // Each display toggle converts the saved value with Convert.ToBoolean when one exists,
            // and uses the Constant default when nothing has been saved.
            ShowCutin = PeLocalStorage.LiveSettingShowCutin.HasValue
                ? Convert.ToBoolean(PeLocalStorage.LiveSettingShowCutin.Value)
                : Constant.ShowLiveCutinDefault;
            ShowEffect = PeLocalStorage.LiveSettingShowEffect.HasValue
                ? Convert.ToBoolean(PeLocalStorage.LiveSettingShowEffect.Value)
                : Constant.ShowLiveEffectDefault;
            ShowTapButton = PeLocalStorage.LiveSettingTapButton.HasValue
                ? Convert.ToBoolean(PeLocalStorage.LiveSettingTapButton.Value)
                : Constant.ShowLiveTapButtonDefault;
            NoteDesignType = (NoteDesignType) (PeLocalStorage.LiveSettingNoteDesignType ?? Constant.NoteDesignTypeDefault);

            BoostMagnification = livePerformance.BoostMagnification;
        }

        //********************************************************************************
        // LiveSettingから移動したプロパティ.
        //********************************************************************************
        /// <summary>
        /// ライブID.
        /// </summary>
        public int LiveId { get; private set; }

        /// <summary>
        /// ライブ難易度.
        /// </summary>
        public LiveDifficulty LiveDifficulty { get; private set; }

        /// <summary>
        /// ライブカテゴリ.
        /// </summary>
        public LiveCategory LiveCategory { get; private set; }

        /// <summary>
        /// ライブスピード.
        /// </summary>
        public int LiveSpeed { get; private set; }

        /// <summary>
        /// 楽曲ファイル名.
        /// </summary>
        public string CueName { get; private set; }

        /// <summary>
        /// トランザクションID.
        /// </summary>
        public int TransactionId { get; private set; }

        /// <summary>
        /// ノート情報.
        /// </summary>
        public List<INoteInfo> NoteInfoList { get; private set; }

        /// <summary>
        /// デッキ情報.
        /// </summary>
        public Deck SelectedDeck { get; private set; }

        /// <summary>
        /// サポーター情報.
        /// </summary>
        public LiveSupporter LiveSupporter { get; private set; }

        /// <summary>
        /// ライブに登場するアイドルのリソース名.
        /// </summary>
        /// <value>アイドルのリソース名.</value>
        public string[] MusicIdolNames { get; private set; }

        /// <summary>
        /// デッキカード情報.
        /// </summary>
        public CardInfo[] DeckCards { get; private set; }

        /// <summary>
        /// ライブ中のボイス情報.
        /// </summary>
        public Voice LiveVoice { get; private set; }

        /// <summary>
        /// フルコンボボイス（事前）の演出開始時間.
        /// </summary>
        /// <remarks>
        /// 「最後のノートのタップ時間 - Constant.LivePreFullComboVoiceOffset」で計算される.
        /// </remarks>
        public int PreFullComboVoiceEventTime { get; set; }

        /// <summary>
        /// スコア条件一覧（ライブ難易度IDと紐づいている）.
        /// </summary>
        public Dictionary<LiveScoreRank, int> ScoreConditionMap { get; private set; }

        /// <summary>
        /// タップ成否判定を取得する.
        /// </summary>
        /// <value>タップ成否判定.</value>
        public Dictionary<LiveTapAccuracy, LiveTapAccuracyMapMaster.Row> TapAccuracyMap { get; private set; }

        /// <summary>
        /// 設定画面で変更できるノート演出一覧.
        /// </summary>
        public Dictionary<LiveNoteEffect, NoteEffect> NoteEffectMap { get; private set; }

        /// <summary>
        /// コンボボーナスが有効になるコンボ数.
        /// </summary>
        public int ComboBonusActivationCycle { get; private set; }

        /// <summary>
        /// ジャストパーフェクトボーナスのスコア率.
        /// </summary>
        public int JustPerfectBonusScoreRate { get; private set; }

        /// <summary>
        /// ライブ中タップ成否判定修正器.
        /// </summary>
        public TapAccuracyModifier NoteTapAccuracyModifier { get; private set; }

        /// <summary>
        /// ライブ緊張感情報を取得する.
        /// </summary>
        /// <value>ライブ緊張感情報.</value>
        public EffectTension LiveEffectTension { get; private set; }

        /// <summary>
        /// エフェクトタイムラインのパス.
        /// </summary>
        /// <value>エフェクトタイムラインのパス.</value>
        public string EffectTimelinePath { get; private set; }

        /// <summary>
        /// ライブ前エフェクトのパス.
        /// </summary>
        /// <value>ライブ前エフェクトのパス.</value>
        public string BeforeLiveEffectParameterPath { get; private set; }

        /// <summary>
        /// 弱めの環境光エフェクトのパス.
        /// </summary>
        /// <value>弱めの環境光エフェクトのパス.</value>
        public string WeakAmbientEffectPath { get; private set; }

        /// <summary>
        /// 強めの環境光エフェクトのパス.
        /// </summary>
        /// <value>強めの環境光エフェクトのパス.</value>
        public string StrongAmbientEffectPath { get; private set; }
        
        /// <summary>
        /// Copied from the difficulty master in the constructor and not changed afterwards.
        /// </summary>
        public int LongNoteHoldParameterUpdateCycle { get; private set; }

        //********************************************************************************
        // 更新の可能性があるプロパティ.
        //********************************************************************************
        /// <summary>
        /// スコア情報.
        /// </summary>
        public int Score { get; set; }

        /// <summary>
        /// スコアの増加量.
        /// </summary>
        public ScoreDelta ScoreIncrement { get; set; }

        /// <summary>
        /// 各レーンのロングノートが付加するスコアの増加量.
        /// </summary>
        public int[] LongNoteBandScoreIncrements { get; set; }

        /// <summary>
        /// ランク情報を取得する.
        /// </summary>
        /// <value>ランク情報.</value>
        public LiveScoreRank Rank
        {
            get
            {
                // Thresholds are checked from highest to lowest, and the first one the score
                // reaches wins. Example: with 1000 for one rank and 5000 for a higher rank, a
                // score of 3000 returns the 1000 rank. RankE is the fallback when no threshold is
                // reached, including when the map is empty.
                foreach (KeyValuePair<LiveScoreRank, int> scoreCondition in ScoreConditionMap
                    .OrderByDescending<KeyValuePair<LiveScoreRank, int>, int>(e => e.Value))
                {
                    if (scoreCondition.Value <= Score)
                    {
                        return scoreCondition.Key;
                    }
                }

                return LiveScoreRank.RankE;
            }

        }

        /// <summary>
        /// ランク情報の配列におけるインデックス値を取得する.
        /// </summary>
        /// <value>インデックス値.</value>
        public int RankIndex
        {
            get
            {
                // This is Rank's position in the array Enum.GetValues returns, which is ordered by
                // underlying value; it is not the enum's numeric value. A new array is built on
                // every read.
                return Array.IndexOf(Enum.GetValues(Rank.GetType()), Rank);
            }
        }

        /// <summary>
        /// ライブ開始時のHP.
        /// </summary>
        public int InitialHP { get; private set; }

        /// <summary>
        /// HP情報.
        /// </summary>
        public int HP { get; set; }

        /// <summary>
        /// HP回復までの残り時間.回復しない場合は-1.
        /// </summary>
        public int RecoveryTime { get; set; }

        /// <summary>
        /// ライブのHP低下状態を取得する.
        /// </summary>
        /// <value>ライブのHP低下状態.</value>
        public bool IsHPLow
        {
            get
            {
                // The comparison is strict: HP exactly equal to the threshold is not low.
                return HP < hpLowThreshold;
            }
        }

        /// <summary>
        /// コンボ数情報を取得する.
        /// </summary>
        /// <value>コンボ数.</value>
        public int Combo { get; set; }

        /// <summary>
        /// 最大コンボ数情報を取得する.
        /// </summary>
        /// <value>最大コンボ数.</value>
        public int MaxCombo { get; set; }

        /// <summary>
        /// フルコンボ確認状態を取得する.
        /// </summary>
        /// <value>フルコンボ確認状態.</value>
        public bool IsFullCombo { get; set; }

        /// <summary>
        /// フルコンボ(JUST)確認状態を取得する.
        /// </summary>
        /// <value>フルコンボ(JUST)確認状態.</value>
        public bool IsFullPerfect { get; set; }

        /// <summary>
        /// カードカットイン回数.
        /// </summary>
        /// <value>カードカットイン回数.</value>
        public int CardCutInCount { get; set; }

        /// <summary>
        /// カードカットインパターン番号.
        /// </summary>
        /// <value>パターン番号.</value>
        public int CardCutInPattern { get; set; }

        /// <summary>
        /// ライブの成否を取得する.
        /// </summary>
        /// <value>ライブの成否結果.</value>
        public bool IsLiveSuccess { get; set; }

        /// <summary>
        /// タップスコアを格納する辞書.
        /// </summary>
        /// <value>タップスコアの辞書.</value>
        public Dictionary<LiveScoreUpType, int> TapScoreDictionary { get; set; }

        /// <summary>
        /// タップスコアの増分結果を保持する辞書.
        /// </summary>
        /// <value>タップスコアの増分結果の辞書.</value>
        public Dictionary<LiveScoreUpType, int> TapScoreUpResult { get; set; }

        /// <summary>
        /// 自動プレイフラグ.
        /// </summary>
        /// <value>自動プレイフラグ.</value>
        public bool IsAuto { get; set; }

        /// <summary>
        /// 楽曲音声のボリューム.
        /// </summary>
        /// <value>楽曲音声のボリューム.</value>
        public float MusicVolume { get; set; }

        /// <summary>
        /// 演出SEのボリューム.
        /// </summary>
        /// <value>演出SEのボリューム.</value>
        public float SeVolume { get; set; }

        /// <summary>
        /// タップ音のボリューム.
        /// </summary>
        /// <value>タップ音のボリューム.</value>
        public float TapSeVolume { get; set; }

        /// <summary>
        /// ボイスのボリューム.
        /// </summary>
        /// <value>ボイスのボリューム.</value>
        public float VoxVolume { get; set; }

        /// <summary>
        /// タップ音PERFECT.
        /// </summary>
        /// <value>タップ音PERFECT.</value>
        public SoundCueInfo TapPerfectSE { get; set; }

        /// <summary>
        /// タップ音GREAT.
        /// </summary>
        /// <value>タップ音GREAT.</value>
        public SoundCueInfo TapGreatSE { get; set; }

        /// <summary>
        /// タップ音OK.
        /// </summary>
        /// <value>タップ音OK.</value>
        public SoundCueInfo TapOKSE { get; set; }

        /// <summary>
        /// タップ音HOLD.
        /// </summary>
        /// <value>タップ音HOLD.</value>
        public SoundCueInfo TapHoldSE { get; set; }

        /// <summary>
        /// カットイン表示可能状態を取得する.
        /// </summary>
        /// <value>カットイン表示可能状態.</value>
        public bool ShowCutin { get; set; }

        /// <summary>
        /// エフェクト表示可能状態を取得する.
        /// </summary>
        /// <value>エフェクト表示可能状態.</value>
        public bool ShowEffect { get; set; }

        /// <summary>
        /// タップボタン表示可能状態を取得する.
        /// </summary>
        /// <value>タップボタン表示可能状態.</value>
        public bool ShowTapButton { get; set; }

        /// <summary>
        /// ノート種類.
        /// </summary>
        /// <value>ノート種類.</value>
        public NoteDesignType NoteDesignType { get; set; }

        /// <summary>
        /// 得点倍率.
        /// </summary>
        /// <value>得点倍率.</value>
        public int BoostMagnification { get; private set; }

        /// <summary>
        /// カットイン演出情報.
        /// </summary>
        public Dictionary<int, CutInInfo>[] CutInInfoGroup { get; private set; }

        /// <summary>
        /// カットイン演出情報の作成で用いるカットインで使用するサウンド情報.
        /// </summary>
        public HashSet<string> CutInSounds { get; private set; }

        /// <summary>
        /// 計算結果を丸め込む処理.
        /// </summary>
        /// <param name="numerator">被除数値.</param>
        /// <param name="denominator">除数値.</param>
        /// <param name="significance">丸めの単位.</param>
        /// <returns>計算結果.</returns>
        private long Ceiling(long numerator, long denominator, long significance = 1)
        {
            // Integer ceiling of numerator divided by denominator times significance, scaled back
            // up by significance. It rounds up only for non-negative numerators, because C#
            // integer division truncates toward zero. Example: (25001, 10000, 1) gives (25001 +
            // 9999) / 10000 = 3, and 30000 gives 39999 / 10000 = 3. With significance 10, 25001
            // gives (25001 + 99999) / 100000 = 1, times 10 = 10.
            return (numerator + denominator * significance - 1) / (denominator * significance) * significance;
        }

        /// <summary>
        /// ライブ中タップ成否判定修正器（複数ルール対応）.
        /// </summary>
        public class TapAccuracyModifier
        {
            /// <summary>
            /// A rule changes any judgement found in BeforeSet into After.
            /// </summary>
            public class TapAccuracyModificationRule
            {
                public TapAccuracyModificationRule(HashSet<LiveTapAccuracy> beforeSet, LiveTapAccuracy after)
                {
                    BeforeSet = beforeSet;
                    After = after;
                }

                public HashSet<LiveTapAccuracy> BeforeSet { get; private set; }

                public LiveTapAccuracy After { get; private set; }

                public override bool Equals(object obj)
                {
                    if (!(obj is TapAccuracyModificationRule))
                    {
                        return false;
                    }

                    TapAccuracyModificationRule v = (TapAccuracyModificationRule)obj;
                    if (v == null)
                    {
                        return false;
                    }

                    // BeforeSet uses the Equals that HashSet inherits from object, which compares
                    // references. Two rules are equal only when they share the same set instance
                    // and the same target, so each static rule below is its own dictionary key.
                    return BeforeSet.Equals(v.BeforeSet) && After.Equals(v.After);
                }

                public override int GetHashCode()
                {
                    // Combines the set's reference-based hash with the target's hash, which stays
                    // consistent with Equals.
                    return BeforeSet.GetHashCode() ^ After.GetHashCode();
                }
            }

            /// <summary>
            /// Per-instance counters keyed by the shared static rules. Each starts at zero and
            /// holds how many more judgements that rule may still change. This initializer reads
            /// static fields, which are initialized before any instance is created.
            /// </summary>
            private Dictionary<TapAccuracyModificationRule, int> ruleApplyCounters =
                new Dictionary<TapAccuracyModificationRule, int>()
                {
                    {PoorToGreatRule, 0},
                    {PoorToPerfectRule, 0},
                };

            /// <summary>
            /// Static initializers run in textual order. These sets must stay above the rules built
            /// from them, and the rules must stay above Rules and SkillRuleMap; if moved below,
            /// they would be captured as null.
            /// </summary>
            private static readonly HashSet<LiveTapAccuracy> PoorToGreatBeforeSet =
                new HashSet<LiveTapAccuracy>()
                {
                    LiveTapAccuracy.Ok,
                };

            /// <summary>
            /// The Perfect rule accepts both Ok and Great, while the Great rule accepts only Ok.
            /// </summary>
            private static readonly HashSet<LiveTapAccuracy> PoorToPerfectBeforeSet =
                new HashSet<LiveTapAccuracy>()
                {
                    LiveTapAccuracy.Ok,
                    LiveTapAccuracy.Great,
                };

            private static readonly TapAccuracyModificationRule PoorToGreatRule =
                new TapAccuracyModificationRule(PoorToGreatBeforeSet, LiveTapAccuracy.Great);

            private static readonly TapAccuracyModificationRule PoorToPerfectRule =
                new TapAccuracyModificationRule(PoorToPerfectBeforeSet, LiveTapAccuracy.Perfect);

            /// <summary>
            /// The array order sets priority: Modify checks the Perfect rule before the Great rule.
            /// </summary>
            private static readonly TapAccuracyModificationRule[] Rules =
                new TapAccuracyModificationRule[]
                {
                    PoorToPerfectRule,
                    PoorToGreatRule,
                };

            /// <summary>
            /// Only these two skill types can be passed to IncrementModifiableNoteCount; any other
            /// type throws KeyNotFoundException.
            /// </summary>
            private static readonly Dictionary<SkillEffectType, TapAccuracyModificationRule> SkillRuleMap =
                new Dictionary<SkillEffectType, TapAccuracyModificationRule>()
                {
                    {SkillEffectType.PoorToGreat, PoorToGreatRule},
                    {SkillEffectType.PoorToPerfect, PoorToPerfectRule},
                };

            /// <summary>
            /// スキルと紐付いたルールに適用対象のノートのカウントを加算する.
            /// </summary>
            /// <param name="skillType">適用対象スキル種別.</param>
            /// <param name="increment">適用対象ノート数.</param>
            public void IncrementModifiableNoteCount(SkillEffectType skillType, int increment)
            {
                // Counts add up across calls. For example, adding 3 and then 2 for PoorToGreat
                // leaves 5 upgrades available.
                ruleApplyCounters[SkillRuleMap[skillType]] += increment;
            }

            /// <summary>
            /// 順序付けされたルールによって判定を変更する.
            /// </summary>
            /// <param name="accuracy">元となる判定.</param>
            /// <returns>ルールが適用されたか.</returns>
            public bool Modify(ref LiveTapAccuracy accuracy)
            {
                // Only the first rule in Rules that still has a positive count is considered. If
                // the judgement is outside that rule's BeforeSet, the method returns false without
                // trying later rules. Example: Perfect count 1, Great count 2, judgement Ok. The
                // judgement becomes Perfect and the Perfect count drops to 0. A later Ok then
                // reaches the Great rule first and becomes Great.
                for (int i = 0; i < Rules.Length; i++)
                {
                    TapAccuracyModificationRule rule = Rules[i];
                    if (ruleApplyCounters[rule] > 0)
                    {
                        if (rule.BeforeSet.Contains(accuracy))
                        {
                            // A unit is spent only when a judgement actually changes. Because
                            // accuracy is a ref parameter, the caller's variable receives After.
                            ruleApplyCounters[rule]--;
                            accuracy = rule.After;
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                }

                // Reached only when no rule has a count above zero.
                return false;
            }
        }

        /// <summary>
        /// ライブ緊張感のゲージ情報.
        /// </summary>
        public class EffectTension
        {
            /// <summary>
            /// Thresholds fixed at construction and used by UpdateStep.
            /// </summary>
            private int stepIncrementGoodAccuracyCount;
            private int stepDecrementBadAccuracyCount;

            /// <summary>
            /// Judgements counted since the last step change.
            /// </summary>
            private int goodAccuracyCount;
            private int badAccuracyCount;

            private int step;

            /// <summary>
            /// コンストラクタ.
            /// </summary>
            /// <param name="stepIncrementGoodAccuracyCount">緊張感ゲージが増加するのに必要な、良い判定の回数.</param>
            /// <param name="stepDecrementBadAccuracyCount">緊張感ゲージが減少するのに必要な、悪い判定の回数.</param>
            public EffectTension(int stepIncrementGoodAccuracyCount, int stepDecrementBadAccuracyCount)
            {
                this.stepIncrementGoodAccuracyCount = stepIncrementGoodAccuracyCount;
                this.stepDecrementBadAccuracyCount = stepDecrementBadAccuracyCount;

                this.goodAccuracyCount = 0;
                this.badAccuracyCount = 0;
                // Assigning through the property instead of the field also sets AmbientEffectStep
                // and NoteEffectEnabled to match step 0.
                this.Step = 0;
            }

            /// <summary>
            /// 緊張感ゲージステップ.
            /// </summary>
            /// <returns>緊張感ゲージレベル.</returns>
            public int Step
            {
                get
                {
                    return this.step;
                }

                private set
                {
                    this.step = value;
                    // Integer division: steps 0 to 2 give 0, steps 3 to 5 give 1, and step 7 gives
                    // 2.
                    this.AmbientEffectStep = this.step / 3;
                    this.NoteEffectEnabled = this.step >= Constant.LiveNoteEffectEnableTensionThreshold;
                }
            }

            /// <summary>
            /// 周辺環境のエフェクトステップ.
            /// </summary>
            /// <returns>エフェクトステップ.</returns>
            public int AmbientEffectStep { get; private set; }

            /// <summary>
            /// ノートエフェクトの発動状態.
            /// </summary>
            /// <returns>ノートエフェクトが発動できるか</returns>
            public bool NoteEffectEnabled { get; private set; }

            /// <summary>
            /// 緊張感ステップを更新する.
            /// </summary>
            /// <param name="accuracy">判定結果.</param>
            public void UpdateStep(LiveTapAccuracy accuracy)
            {
                if (this.IsGoodAccuracy(accuracy))
                {
                    this.goodAccuracyCount++;
                    // The good count keeps growing while Step is at its maximum. Both counts reset
                    // only when the step changes, so a bad judgement does not clear the good
                    // count. Example with a threshold of 3: good, good, bad, good brings the good
                    // count to 3 and raises the step.
                    if (this.Step < Constant.LiveTensionStepMaxValue && this.goodAccuracyCount >= this.stepIncrementGoodAccuracyCount)
                    {
                        this.Step++;
                        this.goodAccuracyCount = 0;
                        this.badAccuracyCount = 0;
                    }
                }
                else
                {
                    this.badAccuracyCount++;
                    // At step 0, bad judgements keep adding up without effect. A step down clears
                    // both counts.
                    if (this.Step > 0 && this.badAccuracyCount >= this.stepDecrementBadAccuracyCount)
                    {
                        this.Step--;
                        this.goodAccuracyCount = 0;
                        this.badAccuracyCount = 0;
                    }
                }
            }

            /// <summary>
            /// 判定結果が良いものか.
            /// </summary>
            /// <param name="accuracy">判定結果.</param>
            /// <returns>true：Great以上,false：Great未満.</returns>
            private bool IsGoodAccuracy(LiveTapAccuracy accuracy)
            {
                // Depends on LiveTapAccuracy declaring better judgements with lower values; any
                // value up to and including Great counts as good.
                return accuracy <= LiveTapAccuracy.Great;
            }
        }

        /// <summary>
        /// ライブ中ボイス情報.
        /// </summary>
        public class Voice
        {
            /// <summary>
            /// One generator per Voice, seeded by the caller, so the same seed and deck give the
            /// same picks. The draws happen in a fixed order (before-music, pre-full-combo,
            /// full-combo, clear), followed by one draw per GameOverVoice read, and that order is
            /// part of the result.
            /// </summary>
            private Random random;
            /// <summary>
            /// Starts empty so that GameOverVoice returns null instead of throwing when no rows are
            /// found.
            /// </summary>
            private VoiceConditionSceneMaster.Row[] gameOverCandidates = new VoiceConditionSceneMaster.Row[0];

            /// <summary>
            /// コンストラクタ.
            /// 設定されたシードおよびデッキを元にボイスを初期化する.
            /// </summary>
            /// <param name="randomSeed">シード.</param>
            /// <param name="deckCards">デッキ.</param>
            public Voice(int randomSeed, CardInfo[] deckCards)
            {
                this.random = new Random(randomSeed);
                this.SetUpCueInfo(deckCards);
            }

            //********************************************************************************
            // プロパティ.
            //********************************************************************************
            /// <summary>
            /// 楽曲開始前.
            /// </summary>
            /// <value>楽曲開始前.</value>
            public SoundCueInfo BeforeMusicVoice { get; private set; }

            /// <summary>
            /// フルコンボ確定時（前）.
            /// </summary>
            /// <value>フルコンボ確定時（前）.</value>
            public SoundCueInfo PreFullComboVoice { get; set; }

            /// <summary>
            /// フルコンボ確定時（後）.
            /// </summary>
            /// <value>フルコンボ確定時（後）.</value>
            public SoundCueInfo FullComboVoice { get; private set; }

            /// <summary>
            /// 楽曲終了時（成功時）.
            /// </summary>
            /// <value>楽曲終了時（成功時）.</value>
            public SoundCueInfo ClearVoice { get; private set; }

            /// <summary>
            /// 楽曲終了時（失敗時）.
            /// </summary>
            /// <value>楽曲終了時（失敗時）.</value>
            public SoundCueInfo GameOverVoice
            {
                get
                {
                    if (gameOverCandidates.Length <= 0)
                    {
                        return null;
                    }

                    // Each read draws a new random index and builds a new SoundCueInfo. Two reads
                    // can therefore return different cues, and every read advances the shared
                    // generator.
                    string cueName = gameOverCandidates[this.random.Next(gameOverCandidates.Length)].CueName;
                    return SoundCueInfo.SelmeVelCreate(cueName);
                }
            }

            /// <summary>
            /// ライブ中ボイスをセットする.
            /// リーダーカードのアイドル（いない場合はデッキ内のアイドル）のボイスから選ぶ.
            /// </summary>
            /// <param name="deckCards">登録カード.</param>
            private void SetUpCueInfo(CardInfo[] deckCards)
            {
                VoiceConditionSceneMaster.Row[] beforeMusicVoiceCandidates = new VoiceConditionSceneMaster.Row[0];
                VoiceConditionSceneMaster.Row[] preFullComboVoiceCandidates = new VoiceConditionSceneMaster.Row[0];
                VoiceConditionSceneMaster.Row[] fullComboVoiceCandidates = new VoiceConditionSceneMaster.Row[0];
                VoiceConditionSceneMaster.Row[] clearVoiceCandidates = new VoiceConditionSceneMaster.Row[0];

                // DeckLeaderCardIndexId is treated as 1-based, so the leader sits at that value
                // minus one. A deck shorter than that throws IndexOutOfRangeException.
                CardInfo leaderCardInfo = deckCards[Constant.DeckLeaderCardIndexId - 1];

                // With no leader, voices from every idol in the deck are pooled. The HashSet lists
                // an idol that appears on several cards only once in the IN clause.
                if (leaderCardInfo == null)
                {
                    HashSet<string> deckIdolSet = new HashSet<string>();
                    foreach (CardInfo deckCard in deckCards)
                    {
                        if (deckCard != null)
                        {
                            deckIdolSet.Add(deckCard.IdolId.ToString());
                        }
                    }

                    IEnumerable<VoiceConditionSceneMaster.Row> voiceConditions =
                        VoiceConditionSceneMaster.Select(string.Format("WHERE idol_id IN ({0})", string.Join(",", deckIdolSet.ToArray())));

                    beforeMusicVoiceCandidates = voiceConditions.Where(row => row.SceneType == VoiceScene.LiveBeforeMusic).ToArray();
                    preFullComboVoiceCandidates = voiceConditions.Where(row => row.SceneType == VoiceScene.LivePreFullCombo).ToArray();
                    fullComboVoiceCandidates = voiceConditions.Where(row => row.SceneType == VoiceScene.LiveFullCombo).ToArray();
                    clearVoiceCandidates = voiceConditions.Where(row => row.SceneType == VoiceScene.LiveClear).ToArray();
                    this.gameOverCandidates = voiceConditions.Where(row => row.SceneType == VoiceScene.LiveGameOver).ToArray();
                }
                else
                {
                    // With a leader, only that idol's voice rows are candidates.
                    IEnumerable<VoiceConditionSceneMaster.Row> voiceConditions =
                        VoiceConditionSceneMaster.Select("WHERE idol_id = ?", leaderCardInfo.IdolId);

                    beforeMusicVoiceCandidates = voiceConditions.Where(row => row.SceneType == VoiceScene.LiveBeforeMusic).ToArray();
                    preFullComboVoiceCandidates = voiceConditions.Where(row => row.SceneType == VoiceScene.LivePreFullCombo).ToArray();
                    fullComboVoiceCandidates = voiceConditions.Where(row => row.SceneType == VoiceScene.LiveFullCombo).ToArray();
                    clearVoiceCandidates = voiceConditions.Where(row => row.SceneType == VoiceScene.LiveClear).ToArray();
                    this.gameOverCandidates = voiceConditions.Where(row => row.SceneType == VoiceScene.LiveGameOver).ToArray();
                }

                // A scene with no candidates leaves its property null, so callers must handle a
                // missing cue. A draw is made only for scenes that have candidates, which shifts
                // the later picks made from the same seed.
                if (beforeMusicVoiceCandidates.Length > 0)
                {
                    this.BeforeMusicVoice = SoundCueInfo.SelmeVelCreate(beforeMusicVoiceCandidates[this.random.Next(beforeMusicVoiceCandidates.Length)].CueName);
                }

                if (preFullComboVoiceCandidates.Length > 0)
                {
                    this.PreFullComboVoice = SoundCueInfo.SelmeVelCreate(preFullComboVoiceCandidates[this.random.Next(preFullComboVoiceCandidates.Length)].CueName);
                }

                if (fullComboVoiceCandidates.Length > 0)
                {
                    this.FullComboVoice = SoundCueInfo.SelmeVelCreate(fullComboVoiceCandidates[this.random.Next(fullComboVoiceCandidates.Length)].CueName);
                }

                if (clearVoiceCandidates.Length > 0)
                {
                    this.ClearVoice = SoundCueInfo.SelmeVelCreate(clearVoiceCandidates[this.random.Next(clearVoiceCandidates.Length)].CueName);
                }
            }
        }
    }
}
