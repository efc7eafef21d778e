/*
 * Exposes the live-performance screen's data and game rules as static members over the single
 * shared State.Inst.LivePerformanceState. Most properties forward a field of that state or look up
 * a sound cue, asset path or master row on each access. The judging methods (CalcNoteTapAccuracy,
 * CalcNotePassed, CalcLongTailCutCombo) settle a note's accuracy and send it through
 * UpdateParameters, which changes tension, combo, cut-in counters, score, the displayed score
 * increment, HP and per-type tallies in one fixed order. LiveFailed, FetchResult and Recover send
 * the live's TransactionId to the server and, in their response handlers, merge the returned user
 * model before running the caller's callback. Other helpers scan NoteInfoList with a time window
 * to find how many notes of one kind can be on screen at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SelmeVel;
using Penguin.DM.Dbapi;
using Penguin.DM.SelmeVelDM;
using SVAPI = SelmeVel.SVAPI;
using Structure = SelmeVel.Structure;

namespace Penguin.DM
{
  /// <summary>
  /// Every member is static and reads or writes the same State.Inst.LivePerformanceState, so
  /// results always reflect the live currently loaded there. Properties here recompute their value
  /// on each access and keep no copy of their own.
  /// </summary>
  public static class LiveLogicDM
  {
    #region DebugRelated

    /// <summary>
    /// デバッグ用オートモードが起動しているか（常にfalse）
    /// </summary>
    public static bool IsDebugAuto
    {
      get
      {
        return false;
      }
      // Assignments are discarded, so the getter keeps returning false no matter what callers
      // write; the two debug properties below behave the same way.
      set
      {
        // nothing to do
      }
    }

    /// <summary>
    /// デバッグ用1秒モードが起動しているか（常にfalse）
    /// </summary>
    public static bool IsOneSecMode
    {
      get
      {
        return false;
      }
      set
      {
        // nothing to do
      }
    }

    /// <summary>
    /// UI演出のデバッグ用seed値（常に0）
    /// </summary>
    public static int UIRandomSeed
    {
      get
      {
        return 0;
      }
      set
      {
        // nothing to do
      }
    }

    #endregion

    #region StateFetchRelated

    /// <summary>
    /// 現在のヒットポイント
    /// </summary>
    public static int HP
    {
      get
      {
        return State.Inst.LivePerformanceState.HP;
      }
    }

    /// <summary>
    /// ライフ表示上限
    /// </summary>
    public static int HPDisplayUpperBound
    {
      get
      {
        return Constant.LiveHPDisplayUpperBound;
      }
    }

    /// <summary>
    /// HPが低下しているかどうか
    /// </summary>
    public static bool IsHPLow
    {
      get
      {
        return State.Inst.LivePerformanceState.IsHPLow;
      }
    }

    /// <summary>
    /// 現在のスコア合計
    /// </summary>
    public static int Score
    {
      get
      {
        return State.Inst.LivePerformanceState.Score;
      }
    }

    /// <summary>
    /// スコアの増分
    /// </summary>
    public static ScoreDelta ScoreIncrement
    {
      get
      {
        return State.Inst.LivePerformanceState.ScoreIncrement;
      }
    }

    /// <summary>
    /// 現在のランク
    /// </summary>
    public static int RankIndex
    {
      get
      {
        return State.Inst.LivePerformanceState.RankIndex;
      }
    }

    /// <summary>
    /// 現在のランクの下限スコア
    /// </summary>
    public static int RankScore
    {
      get
      {
        // Indexes the ascending threshold array with RankIndex, so RankIndex must be a valid
        // position in ScoreConditionMap's values or the indexer throws.
        return RankScores[RankIndex];
      }
    }

    /// <summary>
    /// 次のランクの下限スコア
    /// </summary>
    public static int NextRankScore
    {
      get
      {
        // The top rank has no next threshold, so reading RankIndex + 1 would run past the end of
        // RankScores; returning the current threshold instead gives the UI a value with a
        // zero-width gap.
        if (State.Inst.LivePerformanceState.Rank == LiveScoreRank.RankS)
        {
          return RankScores[RankIndex]; // Sランクは次が存在しないが描画のためダミーを返却する
        }
        else
        {
          return RankScores[RankIndex + 1];
        }
      }
    }

    /// <summary>
    /// 現在のコンボ数
    /// </summary>
    public static int Combo
    {
      get
      {
        return State.Inst.LivePerformanceState.Combo;
      }
    }

    /// <summary>
    /// 最大コンボ数
    /// </summary>
    public static int MaxCombo
    {
      get
      {
        return State.Inst.LivePerformanceState.MaxCombo;
      }
    }

    /// <summary>
    /// フルコンボ達成しているかどうか
    /// </summary>
    public static bool IsFullCombo
    {
      get
      {
        return State.Inst.LivePerformanceState.IsFullCombo;
      }
    }

    /// <summary>
    /// フルパーフェクト達成しているかどうか
    /// </summary>
    public static bool IsFullPerfect
    {
      get
      {
        return State.Inst.LivePerformanceState.IsFullPerfect;
      }
    }

    /// <summary>
    /// ライブを続行できる状態かどうか（HPが残っているかどうか）
    /// </summary>
    public static bool CanContinueLive
    {
      get
      {
        // Any HP of 0 or below means the live cannot go on; UpdateParameters clamps HP so it does
        // not fall below 0.
        return State.Inst.LivePerformanceState.HP > 0;
      }
    }

    /// <summary>
    /// ライブに成功しているかどうか
    /// </summary>
    public static bool IsLiveSuccess
    {
      get
      {
        return State.Inst.LivePerformanceState.IsLiveSuccess;
      }
    }

    /// <summary>
    /// ライブで利用するボタンの個数
    /// </summary>
    public static int NumButtons
    {
      get
      {
        // Easy, Normal and Hard share the default button count, while Pro and any difficulty not
        // listed fall through to the Pro count.
        switch (State.Inst.LivePerformanceState.LiveDifficulty)
        {
          case LiveDifficulty.Easy:
          case LiveDifficulty.Normal:
          case LiveDifficulty.Hard:
            return Constant.LiveButtonNumDefault;

          case LiveDifficulty.Pro:
            return Constant.LiveButtonNumPro;

          default:
            return Constant.LiveButtonNumPro;
        }
      }
    }

    /// <summary>
    /// 現在のライブ速度
    /// </summary>
    public static int LiveSpeed
    {
      get
      {
        return State.Inst.LivePerformanceState.LiveSpeed;
      }
    }

    /// <summary>
    /// ランク下限スコア
    /// </summary>
    public static int[] RankScores
    {
      get
      {
        // Sorts the threshold values ascending on every access, so index 0 is the lowest rank
        // threshold; RankScore, NextRankScore and ClearSeAisacValue each trigger a fresh sort and
        // a fresh array.
        return State.Inst.LivePerformanceState.ScoreConditionMap.Values.OrderBy(x => x).ToArray();
      }
    }

    /// <summary>
    /// オートモードにおける判定
    /// </summary>
    public static LiveTapAccuracy AutoModeAccuracy
    {
      get
      {
        return LiveTapAccuracy.Great;
      }
    }

    /// <summary>
    /// 最大ライフ
    /// </summary>
    public static int HPMax
    {
      get
      {
        return State.Inst.LivePerformanceState.InitialHP;
      }
    }

    /// <summary>
    /// カットイン演出が再生される周期
    /// </summary>
    public static int EffectPlayComboCount
    {
      get
      {
        return State.Inst.LivePerformanceState.ComboBonusActivationCycle;
      }
    }

    /// <summary>
    /// ノーツ情報
    /// </summary>
    public static List<INoteInfo> NoteInfoList
    {
      get
      {
        return State.Inst.LivePerformanceState.NoteInfoList;
      }
    }

    /// <summary>
    /// 楽曲に属するアイドルの名前一覧
    /// </summary>
    public static string[] MusicIdolNames
    {
      get
      {
        return State.Inst.LivePerformanceState.MusicIdolNames;
      }
    }

    /// <summary>
    /// デッキのアイドル（リソース）名（重複除去）
    /// </summary>
    public static string[] DeckIdolNames
    {
      get
      {
        CardInfo[] cards = State.Inst.LivePerformanceState.DeckCards;
        // A HashSet drops repeated idol names when several deck cards share an idol, and null deck
        // slots are skipped; the set's enumeration order is unspecified, so the returned array
        // need not follow deck order.
        HashSet<string> names = new HashSet<string>();
        for (int i = 0; i < cards.Length; i++)
        {
          if (cards[i] != null)
          {
            names.Add(cards[i].IdolName);
          }
        }
        return names.ToArray();
      }
    }

    /// <summary>
    /// デッキのセンターのアイドル（リソース）名
    /// </summary>
    public static string DeckCenterIdolName
    {
      get
      {
        CardInfo[] cards = State.Inst.LivePerformanceState.DeckCards;
        // DeckLeaderCardIndexId is used as a one-based position, so one is subtracted to get the
        // array slot; an empty leader slot returns the literal "none" instead of null.
        if (cards[Constant.DeckLeaderCardIndexId - 1] == null)
        {
          return "none";
        }
        else
        {
          return cards[Constant.DeckLeaderCardIndexId - 1].IdolName;
        }
      }
    }

    /// <summary>
    /// カットインに必要な情報群
    /// </summary>
    public static CardInfo[] CutInCards
    {
      get
      {
        return State.Inst.LivePerformanceState.DeckCards;
      }
    }

    /// <summary>
    /// フルコンボ前ボイスの再生タイミング
    /// </summary>
    public static int PreFullComboVoiceEventTime
    {
      get
      {
        return State.Inst.LivePerformanceState.PreFullComboVoiceEventTime;
      }
    }

    /// <summary>
    /// ライブ画面で利用する衣装モニタのカード情報
    /// </summary>
    public static MonitorIdolInfo[] MonitorIdolCards
    {
      get
      {
        LiveLogicDM.CardInfo[] deck = State.Inst.LivePerformanceState.DeckCards;
        int lengthDeck = deck.Length;
        // The result keeps the deck's length and leaves null wherever the deck slot is null, so
        // monitor indexes line up with deck positions.
        LiveLogicDM.MonitorIdolInfo[] monitor = new LiveLogicDM.MonitorIdolInfo[lengthDeck];
        for (int i = 0; i < lengthDeck; i++)
        {
          if (deck[i] == null)
          {
            monitor[i] = null;
          }
          else
          {
            monitor[i] = new MonitorIdolInfo(deck[i].CardId, deck[i].CardImageStep);
          }
        }
        return monitor;
      }
    }

    /// <summary>
    /// 音声リソース解放対象となるライブ難易度に紐づく音声再生リソース
    /// </summary>
    public static SoundCueInfo[] LiveDifficultyCueInfoList
    {
      get
      {
        // Builds a new array on each access: nineteen music and SE cues, most fetched from
        // SoundDM, followed by the four voices held in LiveVoice. Any entry can be null; for
        // example, GetCutInInfo sets PreFullComboVoice to null when that voice is skipped.
        return new SoundCueInfo[]{
          CueInfoLiveMusic,
          CueInfoTapPerfectSE,
          CueInfoTapGreatSE,
          CueInfoTapOKSE,
          CueInfoTapHoldSE,
          CueInfoDamageSE,
          CueInfoGameOverSE,
          CueInfoGameClearSE,
          CueInfoFullComboSE,
          CueInfoRankUpSE,
          CueInfoBeforeLiveSE,
          CueInfoCutInNormalSE,
          CueInfoCutInRareSE,
          CueInfoCutInSuperRareSE,
          CueInfoCutInUltraRareSE,
          CueInfoCutInGradeRareSE,
          CueInfoCutInGradeSuperRareSE,
          CueInfoCutInGradeUltraRareSE,
          CueInfoAfterLiveSE,
          State.Inst.LivePerformanceState.LiveVoice.BeforeMusicVoice,
          State.Inst.LivePerformanceState.LiveVoice.PreFullComboVoice,
          State.Inst.LivePerformanceState.LiveVoice.FullComboVoice,
          State.Inst.LivePerformanceState.LiveVoice.ClearVoice};
      }
    }

    /// <summary>
    /// ライブの楽曲CueInfo
    /// </summary>
    public static SoundCueInfo CueInfoLiveMusic
    {
      get
      {
        // Creates a new SoundCueInfo from the state's cue name on each access; GetCyalumeOffset
        // reads CueName back from this object.
        return SoundCueInfo.SelmeVelCreate(State.Inst.LivePerformanceState.CueName);
      }
    }

    /// <summary>
    /// タップ成功時再生SE演出
    /// </summary>
    public static SoundCueInfo CueInfoTapPerfectSE
    {
      get
      {
        return State.Inst.LivePerformanceState.TapPerfectSE;
      }
    }

    /// <summary>
    /// タップ成功時再生SE演出
    /// </summary>
    public static SoundCueInfo CueInfoTapGreatSE
    {
      get
      {
        return State.Inst.LivePerformanceState.TapGreatSE;
      }
    }

    /// <summary>
    /// タップ成功時再生SE演出
    /// </summary>
    public static SoundCueInfo CueInfoTapOKSE
    {
      get
      {
        return State.Inst.LivePerformanceState.TapOKSE;
      }
    }

    /// <summary>
    /// タップ成功時再生SE演出
    /// </summary>
    public static SoundCueInfo CueInfoTapHoldSE
    {
      get
      {
        return State.Inst.LivePerformanceState.TapHoldSE;
      }
    }

    /// <summary>
    /// ダメージ時再生SE演出
    /// </summary>
    public static SoundCueInfo CueInfoDamageSE
    {
      get
      {
        // Unlike the tap SEs, which come from the live state, this and the following SE properties
        // ask SoundDM for the cue registered to a fixed SoundEvent.
        return SoundDM.GetCueInfo(SoundEvent.LiveDamage);
      }
    }

    /// <summary>
    /// ゲームオーバー時再生SE演出
    /// </summary>
    public static SoundCueInfo CueInfoGameOverSE
    {
      get
      {
        return SoundDM.GetCueInfo(SoundEvent.LiveGameOver);
      }
    }

    /// <summary>
    /// ランクアップ時再生SE演出
    /// </summary>
    public static SoundCueInfo CueInfoRankUpSE
    {
      get
      {
        return SoundDM.GetCueInfo(SoundEvent.LiveRankUp);
      }
    }

    /// <summary>
    /// ライブ開始前SE演出
    /// </summary>
    public static SoundCueInfo CueInfoBeforeLiveSE
    {
      get
      {
        return SoundDM.GetCueInfo(SoundEvent.LiveBefore);
      }
    }

    /// <summary>
    /// フルコンボ時再生SE演出
    /// </summary>
    public static SoundCueInfo CueInfoFullComboSE
    {
      get
      {
        return SoundDM.GetCueInfo(SoundEvent.LiveFullCombo);
      }
    }

    /// <summary>
    /// フルパーフェクト時再生SE演出
    /// </summary>
    public static SoundCueInfo CueInfoFullPerfectSE
    {
      get
      {
        return SoundDM.GetCueInfo(SoundEvent.LiveFullPerfect);
      }
    }

    /// <summary>
    /// ライブクリア時再生SE演出
    /// </summary>
    public static SoundCueInfo CueInfoGameClearSE
    {
      get
      {
        return SoundDM.GetCueInfo(SoundEvent.LiveGameClear);
      }
    }

    /// <summary>
    /// カットイン演出再生SE演出
    /// </summary>
    public static SoundCueInfo CueInfoCutInNormalSE
    {
      get
      {
        return SoundDM.GetCueInfo(SoundEvent.LiveCutInN);
      }
    }

    /// <summary>
    /// カットイン演出再生SE演出
    /// </summary>
    public static SoundCueInfo CueInfoCutInRareSE
    {
      get
      {
        return SoundDM.GetCueInfo(SoundEvent.LiveCutInR);
      }
    }

    /// <summary>
    /// カットイン演出再生SE演出
    /// </summary>
    public static SoundCueInfo CueInfoCutInSuperRareSE
    {
      get
      {
        return SoundDM.GetCueInfo(SoundEvent.LiveCutInSr);
      }
    }

    /// <summary>
    /// カットイン演出再生SE演出
    /// </summary>
    public static SoundCueInfo CueInfoCutInUltraRareSE
    {
      get
      {
        return SoundDM.GetCueInfo(SoundEvent.LiveCutInUr);
      }
    }

    /// <summary>
    /// カットイン演出再生SE演出
    /// </summary>
    public static SoundCueInfo CueInfoCutInGradeRareSE
    {
      get
      {
        return SoundDM.GetCueInfo(SoundEvent.LiveCutInGradeR);
      }
    }

    /// <summary>
    /// カットイン演出再生SE演出
    /// </summary>
    public static SoundCueInfo CueInfoCutInGradeSuperRareSE
    {
      get
      {
        return SoundDM.GetCueInfo(SoundEvent.LiveCutInGradeSr);
      }
    }

    /// <summary>
    /// カットイン演出再生SE演出
    /// </summary>
    public static SoundCueInfo CueInfoCutInGradeUltraRareSE
    {
      get
      {
        return SoundDM.GetCueInfo(SoundEvent.LiveCutInGradeUr);
      }
    }

    /// <summary>
    /// ライブ終了後SE演出
    /// </summary>
    public static SoundCueInfo CueInfoAfterLiveSE
    {
      get
      {
        return SoundDM.GetCueInfo(SoundEvent.LiveAfter);
      }
    }

    /// <summary>
    /// ライブ開始前ボイス
    /// </summary>
    public static SoundCueInfo CueInfoBeforeMusicVoice
    {
      get
      {
        return State.Inst.LivePerformanceState.LiveVoice.BeforeMusicVoice;
      }
    }

    /// <summary>
    /// ライブクリア時ボイス
    /// </summary>
    public static SoundCueInfo CueInfoClearVoice
    {
      get
      {
        return State.Inst.LivePerformanceState.LiveVoice.ClearVoice;
      }
    }

    /// <summary>
    /// ライブフルコンボ時ボイス
    /// </summary>
    public static SoundCueInfo CueInfoFullComboVoice
    {
      get
      {
        return State.Inst.LivePerformanceState.LiveVoice.FullComboVoice;
      }
    }

    /// <summary>
    /// ライブフルコンボ前ボイス
    /// </summary>
    public static SoundCueInfo CueInfoPreFullComboVoice
    {
      get
      {
        return State.Inst.LivePerformanceState.LiveVoice.PreFullComboVoice;
      }
    }

    /// <summary>
    /// ライブ失敗時ボイス
    /// </summary>
    public static SoundCueInfo CueInfoGameOverVoice
    {
      get
      {
        return State.Inst.LivePerformanceState.LiveVoice.GameOverVoice;
      }
    }

    /// <summary>
    /// ライブ成功時SE演出AISAC
    /// </summary>
    public static SoundAisacInfo AisacInfoAfterLiveSE
    {
      get
      {
        // Returns a new info object carrying a fixed AISAC name on each access.
        return new SoundAisacInfo("Any");
      }
    }


    /// <summary>
    /// エフェクトTimelineファイルパス
    /// </summary>
    public static string EffectTimelinePath
    {
      get
      {
        return State.Inst.LivePerformanceState.EffectTimelinePath;
      }
    }

    /// <summary>
    /// BeforeLiveエフェクト内のCuePoint情報参照用ファイルパス
    /// </summary>
    public static string BeforeLiveEffectParameterPath
    {
      get
      {
        return State.Inst.LivePerformanceState.BeforeLiveEffectParameterPath;
      }
    }

    /// <summary>
    /// 背景画像ファイルパス
    /// </summary>
    public static string BackgroundImagePath
    {
      get
      {
        LiveBackgroundMaster.Row background = LiveBackgroundMaster.Get(State.Inst.LivePerformanceState.LiveId);
        // When the master table has no row for the current LiveId, the constant default background
        // path is used instead.
        return background != null ? background.BackgroundAssetPath : Constant.LiveDefaultBackgroundAssetPath;
      }
    }

    /// <summary>
    /// 環境エフェクト用ファイルパス（弱）
    /// </summary>
    public static string WeakAmbientEffectPath
    {
      get
      {
        return State.Inst.LivePerformanceState.WeakAmbientEffectPath;
      }
    }

    /// <summary>
    /// 環境エフェクト用ファイルパス（強）
    /// </summary>
    public static string StrongAmbientEffectPath
    {
      get
      {
        return State.Inst.LivePerformanceState.StrongAmbientEffectPath;
      }
    }

    /// <summary>
    /// テンションステップ値
    /// </summary>
    public static int TensionStep
    {
      get
      {
        return State.Inst.LivePerformanceState.LiveEffectTension.Step;
      }
    }

    /// <summary>
    /// 環境エフェクトステップ値
    /// </summary>
    public static int AmbientEffectStep
    {
      get
      {
        return State.Inst.LivePerformanceState.LiveEffectTension.AmbientEffectStep;
      }
    }

    /// <summary>
    /// ノーツエフェクトが有効な状態かどうか
    /// </summary>
    public static bool NoteEffectEnabled
    {
      get
      {
        return State.Inst.LivePerformanceState.LiveEffectTension.NoteEffectEnabled;
      }
    }

    /// <summary>
    /// ロングノート長押し時パラメータ反映頻度
    /// </summary>
    public static int LongNoteHoldParameterUpdateCycle
    {
      get
      {
        return State.Inst.LivePerformanceState.LongNoteHoldParameterUpdateCycle;
      }
    }

    /// <summary>
    /// 楽曲のボリューム値
    /// </summary>
    public static float MusicVolume
    {
      get
      {
        return State.Inst.LivePerformanceState.MusicVolume;
      }
    }

    /// <summary>
    /// SEのボリューム値
    /// </summary>
    public static float SeVolume
    {
      get
      {
        return State.Inst.LivePerformanceState.SeVolume;
      }
    }

    /// <summary>
    /// タップSEのボリューム値
    /// </summary>
    public static float TapSeVolume
    {
      get
      {
        return State.Inst.LivePerformanceState.TapSeVolume;
      }
    }

    /// <summary>
    /// ボイスのボリューム値
    /// </summary>
    public static float VoxVolume
    {
      get
      {
        return State.Inst.LivePerformanceState.VoxVolume;
      }
    }

    /// <summary>
    /// 復帰可能かどうか
    /// </summary>
    public static bool IsRecoverable
    {
      get
      {
        // Recovery is allowed when the coin total is at least the per-recovery cost, so an exactly
        // equal balance is enough.
        return SelmeVelDM.UserDM.SnsCoin >= Constant.SnsCoinPerLiveRecovery;
      }
    }

    /// <summary>
    /// ライブクリア時再生SEに指定するAISAC値
    /// </summary>
    public static float ClearSeAisacValue
    {
      get
      {
        // Reads positions 5 and 3 of the sorted thresholds, so ScoreConditionMap must hold at
        // least six values or this throws.
        float upperBoundSRankScore = RankScores[5];
        float lowerBoundSRankScore = RankScores[3];
        float score = Score;
        // Score's position between the two thresholds, averaged with a per-rank bonus and clamped
        // to 0..1. Example with thresholds [0,100,200,300,400,500], score 450 and RankIndex 4:
        // (450-300)/(500-300)=0.75, plus 0.666 gives 1.416, halved gives about 0.708. A score
        // below threshold 3 gives a negative ratio that clamps to 0.
        float numerator = (score - lowerBoundSRankScore) / (upperBoundSRankScore - lowerBoundSRankScore);
        // Indexed by RankIndex, so RankIndex must be in 0..5; the first three ranks add nothing
        // and the rest raise the value in steps of about a third.
        float[] rankNumeratorAdditionValueMap = new float[] {0.0f, 0.0f, 0.0f, 0.333f, 0.666f,  1.0f};
        float addition = rankNumeratorAdditionValueMap[RankIndex];
        float aisac = Clamp((numerator + addition) / 2, 0.0f, 1.0f);
        return aisac;
      }
    }

    /// <summary>
    /// カットインを表示するかどうか
    /// </summary>
    public static bool ShowCutin
    {
      get
      {
        return State.Inst.LivePerformanceState.ShowCutin;
      }
    }

    /// <summary>
    /// エフェクトを表示するかどうか
    /// </summary>
    public static bool ShowEffect
    {
      get
      {
        return State.Inst.LivePerformanceState.ShowEffect;
      }
    }

    /// <summary>
    /// タップボタンのアニメーションを表示するかどうか
    /// </summary>
    public static bool ShowTapButton
    {
      get
      {
        return State.Inst.LivePerformanceState.ShowTapButton;
      }
    }

    /// <summary>
    /// ノーツPrefabパス
    /// </summary>
    public static string[] NotePrefabAssetPaths
    {
      get
      {
        // The five paths share the NoteDesignType folder and are ordered normal, synchro, long
        // head, long tail, slide, which is the same order GetPrefabIndex returns (0 to 4).
        return new string[] {
          String.Format("{0}/{1}/{2}", "Default/Prefabs/2DGUI/LivePerformance/Note", State.Inst.LivePerformanceState.NoteDesignType, "NormalNote"),
          String.Format("{0}/{1}/{2}", "Default/Prefabs/2DGUI/LivePerformance/Note", State.Inst.LivePerformanceState.NoteDesignType, "SynchroNote"),
          String.Format("{0}/{1}/{2}", "Default/Prefabs/2DGUI/LivePerformance/Note", State.Inst.LivePerformanceState.NoteDesignType, "LongHeadNote"),
          String.Format("{0}/{1}/{2}", "Default/Prefabs/2DGUI/LivePerformance/Note", State.Inst.LivePerformanceState.NoteDesignType, "LongTailNote"),
          String.Format("{0}/{1}/{2}", "Default/Prefabs/2DGUI/LivePerformance/Note", State.Inst.LivePerformanceState.NoteDesignType, "SlideNote"),
        };
      }
    }

    /// <summary>
    /// オートモードが起動しているか
    /// オートライブ用機能
    /// </summary>
    public static bool IsAuto
    {
      get
      {
        return State.Inst.LivePerformanceState.IsAuto;
      }
    }

    /// <summary>
    /// 楽曲の再生開始時間
    /// </summary>
    public static int MusicPlayOffsetTime
    {
      get
      {
        // Starts from the common offset and adds extra delay only when the first note spawns
        // before LiveMusicStartTime. Example: start time 3000, LiveSpeed 2000 and first TapTime
        // 1500 give a spawn time of -500, so 3000-(-500)=3500 is added; a spawn time of 4000 is
        // capped by Min to 3000 and adds 0.
        int offset = Constant.LiveMusicPlayCommonOffsetTime;
        // GetFirstNoteSpawnTime reads element 0, so the empty-list check here keeps that read from
        // throwing for a chart with no notes.
        if (LiveLogicDM.NoteInfoList.Count > 0)
        {
          int firstTapTime = LiveLogicDM.GetFirstNoteSpawnTime;
          offset += Constant.LiveMusicStartTime - Math.Min(firstTapTime, Constant.LiveMusicStartTime);
        }
        return offset;
      }
    }

    /// <summary>
    /// 最初のノーツが生成される時間
    /// </summary>
    public static int GetFirstNoteSpawnTime
    {
      get
      {
        // Treats element 0 as the first note and subtracts LiveSpeed, the lead time before its
        // tap, so the result can be negative; an empty NoteInfoList makes the indexer throw.
        return NoteInfoList[0].TapTime - LiveSpeed;
      }
    }

    /// <summary>
    /// チュートリアル用のポーズダイアログタイトルテキスト
    /// </summary>
    public static string TutoriapPauseDialogTitleText
    {
      get
      {
        // Each of these three properties reads a localized string from the "live" text table on
        // every access.
        return LocaleDM.GetText("live", "ui_View_Tutorial_PauseDialog_title");
      }
    }

    /// <summary>
    /// チュートリアル用のポーズダイアログメッセージテキスト
    /// </summary>
    public static string TutoriapPauseDialogMessageText
    {
      get
      {
        return LocaleDM.GetText("live", "ui_View_Tutorial_PauseDialog_message");
      }
    }

    /// <summary>
    /// チュートリアル用のポーズダイアログはいテキスト
    /// </summary>
    public static string TutoriapPauseDialogYesText
    {
      get
      {
        return LocaleDM.GetText("live", "ui_View_Tutorial_PauseDialog_yesbutton");
      }
    }

    /// <summary>
    /// イベントライブかどうか
    /// </summary>
    public static bool IsEvent
    {
      get
      {
        // Only the EventMarathon category counts as an event; LiveFailed and FetchResult branch on
        // the same category to pick the event endpoints.
        return State.Inst.LivePerformanceState.LiveCategory == LiveCategory.EventMarathon;
      }
    }

    #endregion


    #region CalcRelated

    /// <summary>
    /// Notes are comparable by tap time so a note list can be sorted. The window scans further down
    /// stop at the first later note, so they expect NoteInfoList in TapTime order.
    /// </summary>
    public interface INoteInfo : IComparable<INoteInfo>
    {
      int TapTime { get; }
      int TrackIndex { get; }
      int LongDuration { get; }
      bool IsLongHead { get; }
      bool IsLongTail { get; }
      bool IsLong { get; }
      bool IsSynchro { get; }
      bool IsSlide { get; }
      LiveSlideNoteIconType SlideNoteIconType { get; }
      LiveSkillNoteType SkillNoteType { get; }
      LiveNoteEffect NoteEffect { get; }
    }

    public class NoteInfo : INoteInfo, IComparable<INoteInfo>
    {
      /// <summary>
      /// Every value is set once here and the setters are private, so a NoteInfo does not change
      /// after construction.
      /// </summary>
      public NoteInfo(
        int tapTime,
        int trackIndex,
        int longDuration,
        bool isLongHead,
        bool isLongTail,
        bool isSynchro,
        bool isSlide,
        LiveSlideNoteIconType slideNoteIconType,
        LiveSkillNoteType skillNoteType,
        LiveNoteEffect noteEffect)
      {
        this.TapTime = tapTime;
        this.TrackIndex = trackIndex;
        this.LongDuration = longDuration;
        this.IsLongHead = isLongHead;
        this.IsLongTail = isLongTail;
        this.IsSynchro = isSynchro;
        this.IsSlide = isSlide;
        this.SlideNoteIconType = slideNoteIconType;
        this.SkillNoteType = skillNoteType;
        this.NoteEffect = noteEffect;
      }

      public int TapTime { get; private set; }
      public int TrackIndex { get; private set; }
      public int LongDuration { get; private set; }
      public bool IsLongHead { get; private set; }
      public bool IsLongTail { get; private set; }
      /// <summary>
      /// Derived rather than stored: true for either end of a long note, so it cannot disagree with
      /// the two flags.
      /// </summary>
      public bool IsLong { get { return this.IsLongHead || this.IsLongTail; } }
      public bool IsSynchro { get; private set; }
      public bool IsSlide { get; private set; }
      public LiveSlideNoteIconType SlideNoteIconType { get; private set; }
      public LiveSkillNoteType SkillNoteType { get; private set; }
      public LiveNoteEffect NoteEffect { get; private set; }

      public int CompareTo(INoteInfo other)
      {
        // Orders by TapTime alone: negative when this note is earlier, 0 for equal times, so notes
        // on different tracks at the same time count as equal.
        return TapTime - other.TapTime;
      }
    }

    [Flags]
    public enum LiveScoreIncrementTrigger : int
    {
      /// <summary>
      /// Each trigger is a distinct bit, so CalcScoreIncrement can combine several with |; the
      /// aliases further down reuse these bits, so Live and EveryCardGet test the same bit as
      /// CutInBonus, and SkillNote the same as FullComboBonus.
      /// </summary>
      TapNote = 1,
      LongNoteBand = 2,
      CutInBonus = 4,
      FullComboBonus = 8,
      // 演出側の呼び名(ボーナスでスコアが増えたとき)
      AfterFullCombo = FullComboBonus,
      EveryCardGet = CutInBonus,
      Live = CutInBonus,
      SkillNote = FullComboBonus,
    }

    /// <summary>
    /// Produced by CalcScoreIncrement and stored as ScoreIncrement after each judged note, pairing
    /// the amount shown for that note with the triggers that contributed to it.
    /// </summary>
    public class ScoreDelta
    {
      public ScoreDelta(int increment, LiveScoreIncrementTrigger trigger)
      {
        Increment = increment;
        Trigger = trigger;
      }

      public int Increment { get; private set; }
      public LiveScoreIncrementTrigger Trigger { get; private set; }
    }

    /// <summary>
    /// ライブ失敗時の終了処理
    /// </summary>
    public static void LiveFailed(LiveStatus status, Action callback)
    {
      // Only the marathon event has its own stop endpoint; every other category goes through
      // StopLive with the same request shape.
      if (State.Inst.LivePerformanceState.LiveCategory == LiveCategory.EventMarathon)
      {
        // イベントマラソンの場合
        new SVAPI.StopLiveEventMarathon().Send(
          new Structure.StopLiveRequest(status, State.Inst.LivePerformanceState.TransactionId),
          (Structure.UserModelResponse res) =>
          {
            // The user model is merged before callback runs, so the callback already sees the
            // server's post-stop values.
            UserModelDiffDM.UpdateUserModel(res.UserModel);
            callback();
          });
      }
      else
      {
        // イベントマラソン以外の場合
        new SVAPI.StopLive().Send(
          new Structure.StopLiveRequest(status, State.Inst.LivePerformanceState.TransactionId),
          (Structure.UserModelResponse res) =>
          {
            UserModelDiffDM.UpdateUserModel(res.UserModel);
            callback();
          });
      }
    }

    /// <summary>
    /// ライブ終了時の最終結果の取得
    /// </summary>
    public static void FetchResult(Action callback)
    {
      // TapScoreUpResult holds how many times each score type fired; the same dictionary goes into
      // the LiveResult sent to the server.
      Dictionary<LiveScoreUpType, int> scoreResults = State.Inst.LivePerformanceState.TapScoreUpResult;
      int scoreResult = State.Inst.LivePerformanceState.Score;
      int calcScore = 0;
      foreach (LiveScoreUpType type in Enum.GetValues(typeof(LiveScoreUpType)))
      {
        // 計算結果の保有値
        calcScore += scoreResults[type] * State.Inst.LivePerformanceState.TapScoreDictionary[type];
      }

      // One result object, always sent with LiveStatus.Complete, serves all three endpoints;
      // categories other than Permanent, Campaign and EventMarathon send no request and do not
      // call callback.
      Structure.LiveResult liveResult = new Structure.LiveResult(State.Inst.LivePerformanceState.Score, State.Inst.LivePerformanceState.Rank, State.Inst.LivePerformanceState.MaxCombo, State.Inst.LivePerformanceState.HP, scoreResults);
      if (State.Inst.LivePerformanceState.LiveCategory == LiveCategory.Permanent)
      {
        new SVAPI.FinishLivePermanent().Send(
          new Structure.FinishLiveRequest(LiveStatus.Complete, State.Inst.LivePerformanceState.TransactionId, liveResult),
          (Structure.FinishLiveResponse res) =>
          {
            // Built from the current user model before UpdateUserModel runs, and passed to
            // LiveResultState and SetInfoTrigger as the state before the result was applied.
            Structure.UserModel before = new Structure.UserModel(State.Inst.UserModel);
            UserModelDiffDM.UpdateUserModel(res.UserModel);
            State.Inst.LiveResultState = new LiveResultState(before, State.Inst.LivePerformanceState, res);
            InfoTriggerCoreDM.SetInfoTrigger(before);
            callback();
          }
        );
      }
      else if (State.Inst.LivePerformanceState.LiveCategory == LiveCategory.Campaign)
      {
        new SVAPI.FinishLiveCampaign().Send(
          new Structure.FinishLiveRequest(LiveStatus.Complete, State.Inst.LivePerformanceState.TransactionId, liveResult),
          (Structure.FinishLiveResponse res) =>
          {
            Structure.UserModel before = new Structure.UserModel(State.Inst.UserModel);
            UserModelDiffDM.UpdateUserModel(res.UserModel);
            State.Inst.LiveResultState = new LiveResultState(before, State.Inst.LivePerformanceState, res);
            InfoTriggerCoreDM.SetInfoTrigger(before);
            callback();
          }
        );
      }
      else if (State.Inst.LivePerformanceState.LiveCategory == LiveCategory.EventMarathon)
      {
        new SVAPI.FinishLiveEventMarathon().Send(
          new Structure.FinishLiveRequest(LiveStatus.Complete, State.Inst.LivePerformanceState.TransactionId, liveResult),
          (Structure.FinishLiveResponse res) =>
          {
            Structure.UserModel before = new Structure.UserModel(State.Inst.UserModel);
            UserModelDiffDM.UpdateUserModel(res.UserModel);
            State.Inst.LiveResultState = new LiveResultState(before, State.Inst.LivePerformanceState, res);
            InfoTriggerCoreDM.SetInfoTrigger(before);

            // リザルト画面でランキング情報を再取得する
            State.Inst.LiveEventMarathonRankingUpdatedAt = 0;

            callback();
          }
        );
      }
    }

    /// <summary>
    /// 現在の再生時間から今のカットインの値を取得する
    /// </summary>
    public static CutInInfo GetCutInInfo(int musicTime)
    {
      // Picks the cut-in by the current pattern and by how many cut-ins have fired in this combo
      // streak; UpdateParameters advances the count and rotates the pattern, so both must stay
      // inside CutInInfoGroup's bounds.
      CutInInfo cutIn = State.Inst.LivePerformanceState.CutInInfoGroup[State.Inst.LivePerformanceState.CardCutInPattern][State.Inst.LivePerformanceState.CardCutInCount];
      int nextPreFullComboVoiceTime = State.Inst.LivePerformanceState.PreFullComboVoiceEventTime;

      // True when musicTime falls in the span of one cut-in voice duration ending at the scheduled
      // pre-full-combo voice, meaning the two voices would overlap.
      bool inVoiceSeTimeAnyway = nextPreFullComboVoiceTime - Constant.LiveCutInVoiceDuration <= musicTime && musicTime < nextPreFullComboVoiceTime;
      if (inVoiceSeTimeAnyway)
      {
        // Moves the voice event to just after the cut-in voice. Example: scheduled 10000, duration
        // 2000, musicTime 9000 gives 11000; with a skip offset of 500, 11000 > 10500, so the voice
        // is then dropped.
        State.Inst.LivePerformanceState.PreFullComboVoiceEventTime = musicTime + Constant.LiveCutInVoiceDuration;

        // 再生が遅れすぎる場合はフルコンボ前ボイスを再生しない
        if (musicTime + Constant.LiveCutInVoiceDuration > nextPreFullComboVoiceTime + Constant.LivePreFullComboVoiceSkipOffset)
        {
          // Clearing the cue makes CueInfoPreFullComboVoice and the matching slot in
          // LiveDifficultyCueInfoList null for the rest of the live.
          State.Inst.LivePerformanceState.LiveVoice.PreFullComboVoice = null;
        }
      }

      return cutIn;
    }

    /// <summary>
    /// レアリティに応じたカットイン演出SEを取得する
    /// </summary>
    public static SoundCueInfo GetCutInCueSE(CardRarity rarity)
    {
      // Maps the four base rarities to their cut-in SEs; any other rarity returns null, so callers
      // must handle a null cue.
      switch (rarity)
      {
        case CardRarity.Normal:
          return CueInfoCutInNormalSE;

        case CardRarity.Rare:
          return CueInfoCutInRareSE;

        case CardRarity.SuperRare:
          return CueInfoCutInSuperRareSE;

        case CardRarity.UltraRare:
          return CueInfoCutInUltraRareSE;

        default:
          return null;
      }
    }

    /// <summary>
    /// この公演におけるカットインで利用する声素材
    /// </summary>
    public static List<SoundCueInfo> GetExpectedCutInVoices()
    {
      List<SoundCueInfo> result = new List<SoundCueInfo>();
      // One cue per configured path, in the same order as CutInSounds.
      foreach (string path in State.Inst.LivePerformanceState.CutInSounds)
      {
        result.Add(SoundCueInfo.SelmeVelCreate(path));
      }
      return result;
    }

    /// <summary>
    /// ノーツがボタン効果範囲を超えたかどうか
    /// </summary>
    public static bool CalcNotePassed(INoteInfo note, int time)
    {
      // A slide counts as passed once time is more than LiveSlideNoteThreshold after its tap time;
      // other notes use LiveTapLagEnableCalc. Time exactly at the limit is not yet passed.
      bool lost = false;
      // 効果範囲判定
      // スライドについては専用の閾値を使う
      if (note.IsSlide)
      {
        lost = (time > note.TapTime + Constant.LiveSlideNoteThreshold);
      }
      else
      {
        lost = (time > note.TapTime + Constant.LiveTapLagEnableCalc);
      }
      if (lost)
      {
        // Each call that finds the note passed records a full Miss with HP damage, so the caller
        // must stop checking a note once this returns true or the miss is counted again.
        UpdateParameters(note, LiveTapAccuracy.Miss, true);
      }
      return lost;
    }

    /// <summary>
    /// ノーツの取得判定および判定結果の計算
    /// </summary>
    public static bool CalcNoteTapAccuracy(INoteInfo note, LiveUserActionType actionType, int timeLag, ref LiveTapAccuracy accuracy, ref bool modified)
    {
      // Returns true only when the note was judged and UpdateParameters ran; false leaves the note
      // pending. accuracy is written only on judged paths, and modified only where the modifier
      // runs.
      int absoluteLag = Math.Abs(timeLag);

      // スライドノーツ判定
      if (note.IsSlide)
      {
        // スライドは指を離した判定では処理しない
        if (actionType == LiveUserActionType.Release)
        {
          // Releasing a finger never judges a slide; it is taken by the next Press or other action
          // that lands within the threshold.
          return false;
        }
        else if (absoluteLag <= Constant.LiveSlideNoteThreshold)
        {
          // Any hit inside the slide threshold starts as Maxperfect regardless of the exact lag;
          // auto mode and the modifier may then change it.
          accuracy = LiveTapAccuracy.Maxperfect;

          // 自動判定の場合は判定ランクを上書きする
          UpdateAutoLiveAccuracy(ref accuracy);

          // 判定の上書き
          modified = State.Inst.LivePerformanceState.NoteTapAccuracyModifier.Modify(ref accuracy);

          UpdateParameters(note, accuracy, true);
          return true;
        }
        else
        {
          return false;
        }
      }

      // ロングノーツ判定
      if (note.IsLongTail)
      {
        // ロングノーツ終端は押下では判定しない
        if (actionType == LiveUserActionType.Press)
        {
          // Pressing never judges a long tail; its head is a separate note judged on Press.
          return false;
        }
        // 指を離した際の判定
        else if (actionType == LiveUserActionType.Release)
        {
          // With LiveTapLagEnableCalc 150, a release at lag -150 or earlier is a Miss with HP
          // damage. This branch skips the auto override and the modifier, so modified stays as the
          // caller passed it.
          if (timeLag <= Constant.LiveTapLagEnableCalc * -1)
          {
            // 早すぎる場合はミス
            accuracy = LiveTapAccuracy.Miss;
            UpdateParameters(note, accuracy, true);
            return true;
          }
          else
          {
            accuracy = LiveTapAccuracy.Miss;
            // Takes the first map entry whose LagThreshold covers the absolute lag, so the result
            // depends on the map enumerating from the tightest threshold upward; if none covers
            // it, the note stays Miss.
            foreach (KeyValuePair<LiveTapAccuracy, LiveTapAccuracyMapMaster.Row> tag in State.Inst.LivePerformanceState.TapAccuracyMap)
            {
              if (absoluteLag <= tag.Value.LagThreshold)
              {
                accuracy = tag.Key;
                break;
              } // if ends
            } //foreach

            // 自動判定の場合は判定ランクを上書きする
            UpdateAutoLiveAccuracy(ref accuracy);

            // 判定の上書き
            modified = State.Inst.LivePerformanceState.NoteTapAccuracyModifier.Modify(ref accuracy);

            UpdateParameters(note, accuracy, true);
            return true;
          }
        }
        else // 指を離して無い間は、スライド同様の判定を利用する
        {
          // Any action other than Press or Release is judged with the slide threshold, so a finger
          // held through the tail time can take it.
          if (absoluteLag <= Constant.LiveSlideNoteThreshold)
          {
            accuracy = LiveTapAccuracy.Maxperfect;

            // 自動判定の場合は判定ランクを上書きする
            UpdateAutoLiveAccuracy(ref accuracy);

            // 判定の上書き
            modified = State.Inst.LivePerformanceState.NoteTapAccuracyModifier.Modify(ref accuracy);

            UpdateParameters(note, accuracy, true);
            return true;
          }
          else
          {
            return false;
          }
        }
      }

      // タップノーツ判定
      if (timeLag <= Constant.LiveTapLagEnableCalc * -1)
      {
        return false;
      }

      // Only Press judges a normal tap; releases and other actions return false and change
      // nothing.
      if (actionType == LiveUserActionType.Press)
      {
        accuracy = LiveTapAccuracy.Miss;
        foreach (KeyValuePair<LiveTapAccuracy, LiveTapAccuracyMapMaster.Row> tag in State.Inst.LivePerformanceState.TapAccuracyMap)
        {
          if (absoluteLag <= tag.Value.LagThreshold)
          {
            accuracy = tag.Key;
            break;
          } // if ends
        } //foreach
        // 自動判定の場合は判定ランクを上書きする
        UpdateAutoLiveAccuracy(ref accuracy);

        // 判定の上書き
        modified = State.Inst.LivePerformanceState.NoteTapAccuracyModifier.Modify(ref accuracy);

        UpdateParameters(note, accuracy, true);
        return true;
      }
      else
      {
        return false;
      }
    }

    /// <summary>
    /// ロングノーツ切断時のパラメータ反映（HPは変更しない）
    /// </summary>
    public static void CalcLongTailCutCombo(INoteInfo note, LiveTapAccuracy accuracy)
    {
      // Updates combo, score and tallies for the cut long note, while needUpdateHP false leaves HP
      // as it was.
      UpdateParameters(note, accuracy, false);
    }

    /// <summary>
    /// ロングノーツが正しく押されている間のパラメータ反映
    /// </summary>
    public static void CalcLongNoteHoldParameter(int trackIndex)
    {
      // Hold score goes straight into Score and its tally here instead of through
      // UpdateParameters, once per hold update.
      State.Inst.LivePerformanceState.Score += State.Inst.LivePerformanceState.TapScoreDictionary[LiveScoreUpType.LongNoteHold];
      State.Inst.LivePerformanceState.TapScoreUpResult[LiveScoreUpType.LongNoteHold]++;

      // ロングノートバンドのスコア増加量の蓄積
      int increment = State.Inst.LivePerformanceState.TapScoreDictionary[LiveScoreUpType.LongNoteHold];
      // The per-track total is kept only for display: CalcScoreIncrement adds it to the tail
      // note's ScoreIncrement and resets it to 0, so this score is not added to Score twice.
      State.Inst.LivePerformanceState.LongNoteBandScoreIncrements[trackIndex] += increment;
    }

    /// <summary>
    /// エフェクトPrefabのアセットパスの取得
    /// </summary>
    public static string GetEffectPrefabAssetPath(string effectId)
    {
      // effectId is appended as given, with no separator or extension added.
      StringBuilder sb = new StringBuilder("Effects/LivePerformance/Prefabs/");
      sb.Append(effectId);
      return sb.ToString();
    }

    /// <summary>
    /// ムービーファイルパスの取得
    /// </summary>
    /// <param name="movieName">ムービー名（拡張子なし）</param>
    public static string GetMovieAssetPath(string movieName)
    {
      StringBuilder sb = new StringBuilder("Movie/");
      sb.Append(movieName);
      // movieName must come without an extension, since ".usm" is always appended.
      sb.Append(".usm");
      return sb.ToString();
    }

    /// <summary>
    /// ループ再生するムービーかどうか
    /// </summary>
    public static bool IsLoopMovie(string movieName)
    {
      // A prefix test, so any name that begins with these characters loops, including names with
      // further digits after them.
      if (movieName.StartsWith("mov_live_1"))
      {
        return true;
      }
      return false;
    }

    /// <summary>
    /// ノーツ判定後に各種パラメータを更新する
    /// </summary>
    public static void UpdateParameters(INoteInfo note, LiveTapAccuracy accuracy, bool needUpdateHP = true)
    {
      // Tension moves on every judged note, including misses, before any other parameter is
      // updated.
      State.Inst.LivePerformanceState.LiveEffectTension.UpdateStep(accuracy);

      // TapAccuracyMap must contain every accuracy passed in, Miss included, or the indexer
      // throws.
      LiveTapAccuracyMapMaster.Row tapResultInfo = State.Inst.LivePerformanceState.TapAccuracyMap[accuracy];

      LiveScoreUpType currentType = LiveScoreDM.GetLiveScoreUpType(accuracy, note.SkillNoteType);
      int increment = State.Inst.LivePerformanceState.TapScoreDictionary[currentType];
      // The HP change starts as negative damage for the accuracy, using the slide-specific damage
      // for slides.
      int increaseHp = note.IsSlide ? -tapResultInfo.DamageSlide : -tapResultInfo.Damage;

      // 復帰した時点から一定時間は、ライフ減らない
      int recoveryTime = State.Inst.LivePerformanceState.RecoveryTime;
      // A negative RecoveryTime means no recovery has happened. After Recover, notes whose TapTime
      // is before RecoveryTime plus the protected span deal no damage, e.g. recovery at 30000 with
      // a span of 5000 protects notes before 35000.
      if (recoveryTime >= 0 && note.TapTime < recoveryTime + Constant.LiveRecoveryLifeReducelessTime)
      {
        increaseHp = 0;
      }

      // Heal from recovery skill notes is added after the damage step, so it still applies inside
      // the protected span; Miss and Ok give no heal.
      if (note.SkillNoteType == LiveSkillNoteType.Recovery && accuracy != LiveTapAccuracy.Miss && accuracy != LiveTapAccuracy.Ok)
      {
        increaseHp += Constant.LiveRecoveryNoteQuantity;
      }

      // コンボ継続の場合
      if (tapResultInfo.KeepCombo)
      {
        // コンボ数＋１
        State.Inst.LivePerformanceState.Combo++;
        State.Inst.LivePerformanceState.MaxCombo = Math.Max(State.Inst.LivePerformanceState.MaxCombo, State.Inst.LivePerformanceState.Combo);

        // Every ComboBonusActivationCycle-th combo (e.g. 50, 100 with a cycle of 50) adds the
        // cut-in bonus and advances the cut-in counter that GetCutInInfo reads; the cycle must not
        // be 0 or the modulo throws.
        if (State.Inst.LivePerformanceState.Combo % State.Inst.LivePerformanceState.ComboBonusActivationCycle == 0)
        {
          // 定められた回数毎のカットイン演出再生のcombo bonus追加
          increment += State.Inst.LivePerformanceState.TapScoreDictionary[LiveScoreUpType.Cutin];
          State.Inst.LivePerformanceState.TapScoreUpResult[LiveScoreUpType.Cutin]++;

          // カットインパターンのカウンタ
          State.Inst.LivePerformanceState.CardCutInCount++;
        }

        // The combo equals the note count only when every note so far kept the combo without a
        // break, so the full-combo bonus is added on the last note.
        if (State.Inst.LivePerformanceState.Combo == State.Inst.LivePerformanceState.NoteInfoList.Count)
        {
          // 全ノーツでコンボが続いたらフルコンボ加算
          increment += State.Inst.LivePerformanceState.TapScoreDictionary[LiveScoreUpType.FullCombo];
          State.Inst.LivePerformanceState.TapScoreUpResult[LiveScoreUpType.FullCombo]++;
        }
      }
      else
      {
        // コンボ数がリセット
        State.Inst.LivePerformanceState.Combo = 0;

        // カットインパターンもリセット
        State.Inst.LivePerformanceState.CardCutInCount = 0;

        // A break rotates to the next cut-in pattern, wrapping to 0; with 3 patterns, 2 becomes 0.
        State.Inst.LivePerformanceState.CardCutInPattern = (State.Inst.LivePerformanceState.CardCutInPattern + 1) % Constant.LiveCutInPattern;

        // Once cleared, IsFullCombo is never set back to true here, so one break ends the full
        // combo for the rest of the live.
        State.Inst.LivePerformanceState.IsFullCombo = false;
      }

      // Accuracies ordered at or before Great in the enum keep the flag; any later value clears
      // it, and &= never restores it.
      State.Inst.LivePerformanceState.IsFullPerfect &= accuracy <= LiveTapAccuracy.Great;

      int lDelta = increment;
      // Clamping to the remaining room keeps Score at or below LiveMaxScore and turns a negative
      // increment into 0. Example: maximum 1000000, score 999900, increment 300, so only 100 is
      // added.
      int lQuota = Constant.LiveMaxScore - State.Inst.LivePerformanceState.Score;
      int actualScoreDelta = Clamp(lDelta, 0, lQuota);

      State.Inst.LivePerformanceState.Score += actualScoreDelta;

      // スコア増分のトリガーを計算する
      bool trigCutIn = tapResultInfo.KeepCombo;
      trigCutIn &= State.Inst.LivePerformanceState.Combo % State.Inst.LivePerformanceState.ComboBonusActivationCycle == 0;
      bool trigFullCombo = State.Inst.LivePerformanceState.Combo == State.Inst.LivePerformanceState.NoteInfoList.Count;
      State.Inst.LivePerformanceState.ScoreIncrement = CalcScoreIncrement(actualScoreDelta, note, trigCutIn, trigFullCombo);

      if (needUpdateHP)
      {
        // Limits the HP change to between -HP and InitialHP-HP, so HP stays in 0..InitialHP.
        // Example: HP 10 of 100 taking 30 damage loses only 10; a 20 heal at HP 95 adds only 5.
        int lDelta2 = State.Inst.LivePerformanceState.InitialHP - State.Inst.LivePerformanceState.HP;
        int lQuota2 = -State.Inst.LivePerformanceState.HP;
        State.Inst.LivePerformanceState.HP += Clamp(increaseHp, lQuota2, lDelta2);
      }

      // The judged type's tally is counted last; FetchResult sends these tallies to the server.
      State.Inst.LivePerformanceState.TapScoreUpResult[currentType]++;
    }

    #endregion

    #region ライブ復帰まわり

    /// <summary>
    /// Projects the coin balances after one recovery, spending free coins first and covering any
    /// shortfall from billing coins. Example with a cost of 10: free 4 and billing 20 become free 0
    /// and billing 14; free 15 becomes free 5 and billing stays 20.
    /// </summary>
    public class RecoverySnscoinInfo
    {
      public RecoverySnscoinInfo()
      {
        this.UseSnscoinAmount = Constant.SnsCoinPerLiveRecovery;

        this.BeforeBillingSnscoin = SelmeVelDM.UserDM.BillingSnsCoin;
        this.BeforeFreeSnscoin = SelmeVelDM.UserDM.FreeSnsCoin;

        if (BeforeFreeSnscoin < UseSnscoinAmount)
        {
          // No check is made here that the total covers the cost; IsRecoverable compares SnsCoin
          // against the same per-recovery amount.
          this.AfterBillingSnscoin = BeforeBillingSnscoin - (UseSnscoinAmount - BeforeFreeSnscoin);
          this.AfterFreeSnscoin = 0;
        }
        else
        {
          this.AfterBillingSnscoin = BeforeBillingSnscoin;
          this.AfterFreeSnscoin = BeforeFreeSnscoin - UseSnscoinAmount;
        }
      }

      public int UseSnscoinAmount { get; private set; }
      public int BeforeBillingSnscoin { get; private set; }
      public int BeforeFreeSnscoin { get; private set; }
      public int BeforeTotalSnscoin { get { return this.BeforeBillingSnscoin + this.BeforeFreeSnscoin; } }
      public int AfterBillingSnscoin { get; private set; }
      public int AfterFreeSnscoin { get; private set; }
      public int AfterTotalSnscoin { get { return this.AfterBillingSnscoin + this.AfterFreeSnscoin; } }
    }

    /// <summary>
    /// 復帰時に必要なコイン情報の取得
    /// </summary>
    public static RecoverySnscoinInfo GetRecoverySnscoinInfo()
    {
      return new RecoverySnscoinInfo();
    }

    /// <summary>
    /// ライブ公演中のコンテニュー処理
    /// </summary>
    public static void Recover(int currentTime, Action onSuccess)
    {
      // Only the success handler is given; it refills HP to InitialHP and records currentTime as
      // RecoveryTime, which starts UpdateParameters' no-damage span.
      new SVAPI.RecoverLive().Send(
        new Structure.RecoverLiveRequest(State.Inst.LivePerformanceState.TransactionId),
        delegate (Structure.UserModelResponse res)
        {
          UserModelDiffDM.UpdateUserModel(res.UserModel);

          State.Inst.LivePerformanceState.HP = State.Inst.LivePerformanceState.InitialHP;
          State.Inst.LivePerformanceState.RecoveryTime = currentTime;

          onSuccess();
        });
    }

    #endregion

    #region ライブ：ノーツエフェクトとSE

    /// <summary>
    /// Pairs the effect asset path and SE cue from one master row; equality and hash both combine
    /// the path and the cue.
    /// </summary>
    public class NoteEffect
    {
      public NoteEffect(LiveNoteEffectMaster.Row row)
      {
        this.EffectPath = row.EffectAssetPath;
        this.SE = SoundCueInfo.SelmeVelCreate(row.CueName);
      }

      public string EffectPath { get; private set; }
      public SoundCueInfo SE { get; private set; }

      public bool Equals(NoteEffect other)
      {
        return EffectPath.Equals(other.EffectPath) && SE.Equals(other.SE);
      }

      public override int GetHashCode()
      {
        return EffectPath.GetHashCode() ^ SE.GetHashCode();
      }
    }

    /// <summary>
    /// ノーツエフェクトのためのエフェクトパスとSEを取得する
    /// </summary>
    public static NoteEffect GetNoteEffect(LiveNoteEffect noteEffectType)
    {
      // An unknown effect type is logged as fatal and returns null, so callers must handle a null
      // NoteEffect.
      if (!State.Inst.LivePerformanceState.NoteEffectMap.ContainsKey(noteEffectType))
      {
        PeLogger.Fatal("無効なLiveNoteEffectです. {0}", noteEffectType);
        return null;
      }

      return State.Inst.LivePerformanceState.NoteEffectMap[noteEffectType];
    }
    #endregion

    #region フリーアスペクト対応
    /// <summary>
    /// フリーアスペクト時の2Dカメラ描写範囲サイズを高さ基準の比率に変換する
    /// </summary>
    public static float GetFreeAspectCameraSizeRatio(float width, float height)
    {
      // Height-to-width ratio scaled by 16/9, so 1920x1080 gives 1.0 and 1024x768 gives about
      // 1.333.
      float isoAspect = height / width;
      float ratio = 16 / 9f * isoAspect;
      return ratio;
    }

    /// <summary>
    /// フリーアスペクト時の3DカメラのFOVを計算する
    /// </summary>
    public static float GetFreeAspectFOV(float width, float height)
    {
      float ratio = AspectDM.CalculateFreeAspectRatio(width, height);
      float defaultFOV = 60;
      // FOV grows linearly from 60 with AspectDM's ratio: a ratio of 0 gives 60 and 1 gives 75.5.
      float fov = defaultFOV + ratio * 15.5f;
      return fov;
    }

    /// <summary>
    /// フリーアスペクト時の2DカメラのNoteGuideと必要な3Dノーツ等の縦方向オフセット調整量を計算する
    /// </summary>
    public static float GetFreeAspectCameraVirticalOffset(float width, float height)
    {
      float ratio = AspectDM.CalculateFreeAspectRatio(width, height);
      // Half of the same AspectDM ratio that GetFreeAspectFOV uses, so the offset and the FOV
      // change together.
      float offsetRatio = ratio * 0.5f;
      return offsetRatio;
    }
    #endregion

    #region AssetBundle最適化まわり
    /// <summary>
    /// プレハブ毎に異なる画面上のNote最大保持数を算出する
    /// </summary>
    public static int GetOnScreenNotesCountPerPrefab(int index)
    {
      // The window is the time a note is shown (LiveSpeed) plus the late judging margin. For each
      // note of this prefab index, the inner loop counts same-index notes whose TapTime lies
      // within the window after it, stopping at the first one past it. Example: window 2150 and
      // notes at 1000, 2000, 3000, 4000 gives 3 from the first note.
      int judgementTime = LiveLogicDM.LiveSpeed + Constant.LiveTapLagEnableCalc; // 判定可能時間
      // The result is at least 1 even when no note uses this prefab.
      int maxOnScreenNotes = 1;

      for (int i = 0; i < NoteInfoList.Count; i++)
      {
        INoteInfo noteInfo = NoteInfoList[i];
        if (GetPrefabIndex(noteInfo) != index)
        {
          continue;
        }

        int currentTime = noteInfo.TapTime;

        int onScreenNotes = 0;
        for (int j = i; j < NoteInfoList.Count; j++)
        {
          if (GetPrefabIndex(NoteInfoList[j]) != index)
          {
            continue;
          }

          // 判定を考慮した上で判定に来るノーツを探している
          if (NoteInfoList[j].TapTime > currentTime + judgementTime)
          {
            break;
          }

          ++onScreenNotes;
        }

        maxOnScreenNotes = Math.Max(maxOnScreenNotes, onScreenNotes);
      }

      return maxOnScreenNotes;
    }

    /// <summary>
    /// ロングノートバンドの最大保持数を算出する
    /// </summary>
    public static int GetOnScreenLongnoteBandCount()
    {
      // Same window scan as GetOnScreenNotesCountPerPrefab, counting only long-head notes, one
      // band per long note.
      int judgementTime = LiveLogicDM.LiveSpeed + Constant.LiveTapLagEnableCalc; // 判定可能時間
      int maxOnScreenNotes = 1;

      for (int i = 0; i < NoteInfoList.Count; i++)
      {
        INoteInfo noteInfo = NoteInfoList[i];
        if (!noteInfo.IsLongHead)
        {
          continue;
        }

        int currentTime = noteInfo.TapTime;

        int onScreenNotes = 0;
        for (int j = i; j < NoteInfoList.Count; j++)
        {
          if (!NoteInfoList[j].IsLongHead)
          {
            continue;
          }

          // 判定を考慮した上で判定に来るノーツを探している
          if (NoteInfoList[j].TapTime > currentTime + judgementTime)
          {
            break;
          }

          ++onScreenNotes;
        }

        maxOnScreenNotes = Math.Max(maxOnScreenNotes, onScreenNotes);
      }

      return maxOnScreenNotes;
    }

    /// <summary>
    /// SkillNoteTypeごとのアイコン最大保持数を算出する
    /// </summary>
    public static int GetOnScreenSkillIconCount(LiveSkillNoteType type)
    {
      // Common notes have no skill icon, so 0 is returned; any other type returns at least 1.
      if (type == LiveSkillNoteType.Common)
        return 0;

      int judgementTime = LiveLogicDM.LiveSpeed + Constant.LiveTapLagEnableCalc; // 判定可能時間
      int maxOnScreenNotes = 1;

      for (int i = 0; i < NoteInfoList.Count; i++)
      {
        INoteInfo noteInfo = NoteInfoList[i];
        if (noteInfo.SkillNoteType != type)
        {
          continue;
        }
        int currentTime = noteInfo.TapTime;

        int onScreenNotes = 0;
        for (int j = i; j < NoteInfoList.Count; j++)
        {
          if (NoteInfoList[j].SkillNoteType != type)
          {
            continue;
          }

          // 判定を考慮した上で判定に来るノーツを探している
          if (NoteInfoList[j].TapTime > currentTime + judgementTime)
          {
            break;
          }

          ++onScreenNotes;
        }

        maxOnScreenNotes = Math.Max(maxOnScreenNotes, onScreenNotes);
      }

      return maxOnScreenNotes;
    }

    /// <summary>
    /// タップエフェクトの最大保持数を算出する
    /// </summary>
    public static int GetOnScreenTapEffectCount()
    {
      // タップエフェクトが表示される時間
      int judgementTime = 200 + Constant.LiveTapLagEnableCalc * 2;
      int maxOnScreenNotes = 1;

      for (int i = 0; i < NoteInfoList.Count; i++)
      {
        INoteInfo noteInfo = NoteInfoList[i];
        int currentTime = noteInfo.TapTime;

        int onScreenNotes = 0;
        for (int j = i; j < NoteInfoList.Count; j++)
        {

          // 判定を考慮した上で判定に来るノーツを探している
          if (NoteInfoList[j].TapTime > currentTime + judgementTime)
          {
            break;
          }

          ++onScreenNotes;
        }

        maxOnScreenNotes = Math.Max(maxOnScreenNotes, onScreenNotes);
      }

      return maxOnScreenNotes;
    }
    #endregion

    #region シナリオライブ向け演出
    /// <summary>
    /// サイリウムの画面表示開始位置を楽曲毎に補正する
    /// </summary>
    public static int GetCyalumeOffset()
    {
      // The table is rebuilt on every call and keyed by the live music cue name.
      Dictionary<string, int> cyalumeOffsetMap = new Dictionary<string, int>()
      {
        {"music_1001", -120},
        {"music_1002", -150},
        {"music_1003", 430},
        {"music_1004", -150},
        {"music_1005", -150},
        {"music_1006", 250},
        {"music_1007", -150},
        {"music_1008", -190},
        {"music_1009", -200},
        {"music_1010", -250},
        {"music_1011", -200},
        {"music_1012", 300},
        {"music_1013", 300},
        {"music_1014", 250},
        {"music_1015", 200},
        {"music_1016", 250},
        {"music_1017", -150},
        {"music_1018", -150},
        {"music_1019", 300},
        {"music_1020", -150},
        {"music_1021", -100},
        {"music_1022", 0},
        {"music_1023", -150},
        {"music_1024", 0},
        {"music_1025", -150},
        {"music_1026", 0},
        {"music_1027", 0},
        {"music_1028", 0},
        {"music_1029", 0},
        {"music_1030", 0},

// シナリオライブ

        {"music_1145", -125},
        {"music_1146", 330},
      };

      // A new SoundCueInfo is built only to read its CueName; cues missing from the table get an
      // offset of 0.
      string cue = CueInfoLiveMusic.CueName;
      if (!cyalumeOffsetMap.ContainsKey(cue))
      {
        return 0;
      }

      int offset = cyalumeOffsetMap[cue];
      return offset;
    }
    #endregion

    #region Privates
    /// <summary>
    /// When several flags are set, the first match wins: slide, then long tail, then synchro, then
    /// long head; plain notes get 0. A synchro long head therefore maps to 1, the synchro prefab in
    /// NotePrefabAssetPaths.
    /// </summary>
    private static int GetPrefabIndex(INoteInfo noteInfo)
    {
      int index = 0;
      if (noteInfo.IsSlide)
      {
        index = 4;
      }
      else if (noteInfo.IsLongTail)
      {
        index = 3;
      }
      else if (noteInfo.IsSynchro)
      {
        index = 1;
      }
      else if (noteInfo.IsLongHead)
      {
        index = 2;
      }
      return index;
    }

    /// <summary>
    /// 自動ライブの場合は判定ランクを上書きする
    /// </summary>
    private static void UpdateAutoLiveAccuracy(ref LiveTapAccuracy accuracy)
    {
      // The fixed auto accuracy replaces whatever was judged, and the callers run the accuracy
      // modifier afterwards, so the modifier can still change it.
      if (IsAuto)
      {
        accuracy = LiveLogicDM.AutoModeAccuracy;
      }
    }

    /// <summary>
    /// TapNote is always set, and the bonus flags come from UpdateParameters' checks.
    /// </summary>
    private static ScoreDelta CalcScoreIncrement(int score, INoteInfo note, bool cutInBonus, bool fullComboBonus)
    {
      LiveScoreIncrementTrigger trigger = LiveScoreIncrementTrigger.TapNote;
      if (cutInBonus) trigger |= LiveScoreIncrementTrigger.CutInBonus;
      if (fullComboBonus) trigger |= LiveScoreIncrementTrigger.FullComboBonus;

      if (note.IsLongTail)
      {
        // A long tail adds the hold score gathered on its track to the displayed amount and resets
        // it, so the next long note on that track starts from 0.
        score += State.Inst.LivePerformanceState.LongNoteBandScoreIncrements[note.TrackIndex];
        State.Inst.LivePerformanceState.LongNoteBandScoreIncrements[note.TrackIndex] = 0;
        trigger |= LiveScoreIncrementTrigger.LongNoteBand;
      }

      return new ScoreDelta(score, trigger);
    }

    private static long Ceiling(long numerator, long denominator, long significance = 1)
    {
      // Integer ceiling of numerator/denominator rounded up to a multiple of significance: (7,2,1)
      // gives 4, and (7,2,3) gives (7+6-1)/2=6, then 6/3*3=6.
      return ((numerator + denominator * significance) - 1) / denominator / significance * significance;
    }

    private static int Clamp(int x, int minValue, int maxValue)
    {
      // Applies the lower bound and then the upper, so if minValue exceeds maxValue the result is
      // maxValue.
      return Math.Min(Math.Max(minValue, x), maxValue);
    }

    private static float Clamp(float x, float minValue, float maxValue)
    {
      return Math.Min(Math.Max(minValue, x), maxValue);
    }

    #endregion

    #region カード

    public class CardInfo
    {
      public CardInfo(CardThumbnail cardThumbnail)
      {
        this.UserCardId = cardThumbnail.UserCardId;
        CardMaster.Row cardMaster = CardMaster.Get(cardThumbnail.CardId);

        // The thumbnail's image step is used only if UserCardUniqueByCardId has the card id;
        // otherwise Step1 is used, and that step picks the image and cut-in master rows below.
        this.CardImageStep = UserDM.UserCardUniqueByCardId.ContainsKey(cardThumbnail.CardId) ? cardThumbnail.Image.CardImageStep : CardImageStep.Step1;

        IdolMaster.Row idolMaster = IdolMaster.Get(cardMaster.IdolId);

        this.CardId = cardThumbnail.CardId;
        this.Rarity = cardMaster.Rarity;
        this.IdolId = idolMaster.Id;
        this.IdolName = idolMaster.ResourceIdName;

        CardImageMaster.Row cardImageMaster = CardImageMaster.Get(cardThumbnail.CardId, CardImageStep);
        CardImageLiveCutinMaster.Row cardImageLiveCutinMaster = CardImageLiveCutinMaster.Get(cardThumbnail.CardId, CardImageStep);

        this.IdolAssetPath = cardImageMaster.IdolAssetPath;
        // Master rates are stored scaled by 10000, so a rate of 12500 becomes 1.25.
        this.OffsetXToFix = cardImageLiveCutinMaster.OffsetXToFixRate / 10000f;
        this.OffsetYToFix = cardImageLiveCutinMaster.OffsetYToFixRate / 10000f;
        this.ScaleToFix = cardImageLiveCutinMaster.ScaleToFixRate / 10000f;
        this.DegreeToFix = cardImageLiveCutinMaster.DegreeToFixRate / 10000f;

      }

      public int UserCardId { get; private set; }
      public int CardId { get; private set; }
      public string IdolAssetPath { get; private set; }
      public CardRarity Rarity { get; private set; }
      public int IdolId { get; private set; }
      public string IdolName { get; private set; }
      public float OffsetXToFix { get; private set; }
      public float OffsetYToFix { get; private set; }
      public float ScaleToFix { get; private set; }
      public float DegreeToFix { get; private set; }
      public CardImageStep CardImageStep { get; private set; }

      /// <summary>
      /// Two CardInfo objects are equal when their UserCardId matches, even if other fields differ;
      /// GetHashCode returns that id, matching Equals.
      /// </summary>
      public override bool Equals(object obj)
      {
        if (!(obj is CardInfo))
        {
          return false;
        }

        CardInfo card = (CardInfo)obj;
        if (card == null)
        {
          return false;
        }

        return this.UserCardId == card.UserCardId;
      }

      public bool Equals(CardInfo other)
      {
        return this.UserCardId == other.UserCardId;
      }

      public override int GetHashCode()
      {
        return this.UserCardId;
      }
    }

    #endregion

    #region カットイン

    /// <summary>
    /// Pairs the card shown in a cut-in with its voice; GetCutInInfo picks one from CutInInfoGroup.
    /// </summary>
    public class CutInInfo
    {
      public CutInInfo(CardInfo card, SoundCueInfo voice)
      {
        this.Card = card;
        this.Voice = voice;
      }

      public CardInfo Card { get; private set; }
      public SoundCueInfo Voice { get; private set; }
    }

    #endregion

    #region 衣装モニタ
    public class MonitorIdolInfo
    {
      /// <summary>
      /// Built like CardInfo but with the caller's image step and the live-monitor master rates,
      /// also divided by 10000.
      /// </summary>
      public MonitorIdolInfo(int cardId, CardImageStep step)
      {
        CardMaster.Row cardMaster = CardMaster.Get(cardId);
        CardImageStep selectedStep = step;
        CardImageMaster.Row cardImageMaster = CardImageMaster.Get(cardId, selectedStep);
        IdolMaster.Row idolMaster = IdolMaster.Get(cardMaster.IdolId);
        CardImageLiveMonitorMaster.Row monitorMaster = CardImageLiveMonitorMaster.Get(cardId, selectedStep);

        CardId = cardId;
        IdolAssetPath = cardImageMaster.IdolAssetPath;
        IdolName = idolMaster.ResourceIdName;
        OffsetXToFix = monitorMaster.OffsetXToFixRate / 10000f;
        OffsetYToFix = monitorMaster.OffsetYToFixRate / 10000f;
        ScaleToFix = monitorMaster.ScaleToFixRate / 10000f;
        DegreeToFix = monitorMaster.DegreeToFixRate / 10000f;
      }
      public int CardId { get; private set; }
      public string IdolAssetPath { get; private set; }
      public string IdolName { get; private set; }
      public float OffsetXToFix { get; private set; }
      public float OffsetYToFix { get; private set; }
      public float ScaleToFix { get; private set; }
      public float DegreeToFix { get; private set; }
    }
    #endregion

    #region ゲーム音声まわり

    /// <summary>
    /// Holds only the AISAC name; AisacInfoAfterLiveSE creates one each time it is read.
    /// </summary>
    public class SoundAisacInfo
    {
      public SoundAisacInfo(string name)
      {
        Name = name;
      }

      public string Name { get; private set; }
    }

    #endregion
  }
}
