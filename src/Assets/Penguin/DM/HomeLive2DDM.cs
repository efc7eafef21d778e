/*
 * Static accessors for the idol shown on the home screen: sound cues, the gauge effect path, suit,
 * colour, name and voice motions. Most calls forward to Live2DDM with
 * State.Inst.FavoriteIdolCardId, and the touch, idle and wait-time lookups choose
 * Mode.HomeVertical or Mode.Home from the caller's vertical flag. Colour and name come from
 * UserDM.FavoriteIdol instead, and the chosen voice message comes from
 * State.Inst.ChosenVoiceMotionId.
 */
using SelmeVel;
using SelmeVel.Structure;
using Penguin.DM.Dbapi;
using Penguin.DM.SelmeVelDM;

namespace Penguin.DM {
  /// <summary>
  /// ホームアイドルLive2D関連DM
  /// </summary>
  public static class HomeLive2DDM {

    #region SoundCue

    /// <summary>
    /// 通常タップSE
    /// </summary>
    public static SoundCueInfo CueInfoTapNormal {
      get {
        // A new cue lookup is done on every read of the property.
        return SoundDM.GetCueInfo(SoundEvent.HomeTapIdol);
      }
    }

    /// <summary>
    /// 愛情度ゲットタップSE
    /// </summary>
    public static SoundCueInfo CueInfoTapAddLove {
      get {
        return SoundDM.GetCueInfo(SoundEvent.HomeTapIdolEffect);
      }
    }

    public static string LoveGaugeEffectPath {
      get {
        // A fixed prefab resource path; nothing from state affects it.
        return "Effects/Home/Prefabs/04210300";
      }
    }
    #endregion

    #region Suit & IdolType

    /// <summary>
    /// チュートリアルかどうか
    /// </summary>
    public static bool IsTutorial() {
      // True until the main tutorial play is cleared.
      return !UserDM.IsTutorialMainPlayClear;
    }

    /// <summary>
    /// スーツを取得
    /// </summary>
    /// <returns></returns>
    public static Suit GetSuit() {
      // Follows the card currently stored as favorite in State.
      return Live2DDM.GetSuit(State.Inst.FavoriteIdolCardId);
    }

    /// <summary>
    /// テーマカラーのRGBAデータ
    /// </summary>
    /// <returns></returns>
    public static RGBA GetIdolColor() {
      return new RGBA(IdolMaster.Get(UserDM.FavoriteIdol.IdolId).ThemeColor);
    }

    /// <summary>
    /// アバターのアイドル名
    /// </summary>
    /// <returns></returns>
    public static string GetIdolName() {
      return IdolMaster.Get(UserDM.FavoriteIdol.IdolId).Name;
    }
    #endregion

    #region VoiceMessage

    /// <summary>
    /// ボイスメッセージ
    /// </summary>
    /// <returns></returns>
    public static string GetVoiceMessage() {
      // Null is returned both when no voice motion is chosen and when the master has no message
      // row for it.
      if (State.Inst.ChosenVoiceMotionId == null) {
        return null;
      }

      var cell = VoiceMotionMessageMaster.Get(State.Inst.ChosenVoiceMotionId);

      if (cell == null) {
        return null;
      }

      return cell.Message;
    }
    #endregion

    /// <summary>
    /// 待受Motion
    /// </summary>
    /// <returns></returns>
    public static VoiceMotion GetWaitingVoiceMotion() {
      // Waiting and login motions always use Mode.Home; there is no vertical variant for them.
      return Live2DDM.GetWaitingVoiceMotion(Live2DDM.Mode.Home, State.Inst.FavoriteIdolCardId);
    }

    /// <summary>
    /// 元の位置戻しモーション
    /// </summary>
    public static Motion GetMovingBackMotion(int idolId) {
      var master = MoveBackMotionMaster.Get(idolId);
      // Only MotionPath comes from the master row; the remaining constructor arguments are fixed
      // for every idol.
      return new Motion(1, 0f, 0f, master.MotionPath, false, false, MotionType.Body);
    }

    /// <summary>
    /// ログイン時ボイスモーション取得
    /// </summary>
    /// <returns></returns>
    public static VoiceMotion GetLoginVoiceMotion() {
      return Live2DDM.GetLoginVoiceMotion(Live2DDM.Mode.Home, State.Inst.FavoriteIdolCardId);
    }

    /// <summary>
    /// タッチするモーション類を取得
    /// </summary>
    /// <param name="partsNames"></param>
    /// <param name="isVerticalMode"></param>
    /// <param name="inNearPosition"></param>
    /// <returns></returns>
    public static VoiceMotion GetTouchVoiceMotion(string[] partsNames, bool isVerticalMode, bool inNearPosition) {
      // The vertical flag picks HomeVertical, otherwise Home, for the same favorite card.
      return Live2DDM.GetTouchVoiceMotion(
        isVerticalMode ? Live2DDM.Mode.HomeVertical : Live2DDM.Mode.Home,
        State.Inst.FavoriteIdolCardId,
        partsNames,
        inNearPosition);
    }

    /// <summary>
    /// 時報モーションの取得
    /// </summary>
    /// <param name="waitTime">時報機能が最後に判定された時から経った時間</param>
    /// <param name="isVerticalMode"></param>
    /// <param name="inNearPosition"></param>
    /// <returns></returns>
    public static VoiceMotion GetIdleVoiceMotion(float waitTime, bool isVerticalMode, bool inNearPosition) {
      // waitTime is passed through unchanged; the choice of motion is made inside Live2DDM.
      return Live2DDM.GetIdleVoiceMotion(
        isVerticalMode ? Live2DDM.Mode.HomeVertical : Live2DDM.Mode.Home,
        State.Inst.FavoriteIdolCardId,
        waitTime,
        inNearPosition);
    }

    /// <summary>
    /// 次の時報モーションを判定するまでの秒数
    /// </summary>
    /// <returns></returns>
    public static float GetNextIdleMototionWaitTime(bool isVerticalMode) {
      // Uses the same mode selection as the idle lookup, so the wait time matches the current
      // orientation.
      return Live2DDM.GetNextIdleMototionWaitTime(
        isVerticalMode ? Live2DDM.Mode.HomeVertical : Live2DDM.Mode.Home,
        State.Inst.FavoriteIdolCardId);
    }
  }
}
