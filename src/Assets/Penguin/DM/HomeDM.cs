/*
 * Static helpers behind the home screen that read and update the shared State.Inst and
 * PeLocalStorage. FetchHomeInfo stores the server's home response in State (user model, HomeState,
 * maintenance idol ids, live event and campaign lists), and FetchTopNotifications later reads that
 * HomeState, so it relies on a successful fetch having happened first. Sending love combines local
 * tap counters in PeLocalStorage with the server's UserStatus: CanAddLove gates each tap and may
 * reset or widen the local allowance, AddLove counts the tap and sends the totals, and LoveInfo
 * turns the before and after user models into gauge segments. The rest picks BGM by hour, decides
 * the one-time data-link prompt, orders missions, resumes billing and finds the current sale
 * message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SelmeVel;
using SelmeVel.SVAPI;
using SelmeVel.Structure;
using Penguin.DM;
using Penguin.DM.Dbapi;
using Penguin.DM.SelmeVelDM;

namespace Penguin.DM {
  /// <summary>
  /// ホーム画面用のdomain model
  /// </summary>
  public static class HomeDM {
    // 通知バッジを取りに行く間隔
    public static readonly int TopFetchNotificationInterval;

    // 初期表示時からNOで指定した日数内はデータ連携ポップアップを出さない
    public static readonly int LinkDataLoginDays = 3;

    /// <summary>
    /// 背景アセットのテーマ
    /// </summary>
    public static BackgroundTheme GetBackgroundImageAssetTheme() {
      // A new default BackgroundTheme is built on each call; no state is read.
      return new BackgroundTheme();
    }

    /// <summary>
    /// 「脱出ゲーム」関連登場のタイトル
    /// </summary>
    public static string EscapeEventTitle {
      get {
        // Looked up in the "home" locale table on every read, so the text follows the current
        // language.
        return LocaleDM.GetText("home", "ui_View_Home_EntryPoint_2");
      }
    }

    /// <summary>
    /// 「脱出ゲーム」関連登場の初回メッセージ
    /// </summary>
    public static string EscapeEventMessage {
      get {
        return LocaleDM.GetText("home", "ui_View_Home_EntryPoint_1");
      }
    }

    /// <summary>
    /// Read-only holder for the shop appeal icon; FetchTopNotifications passes one from HomeState,
    /// or null before the tutorial is cleared.
    /// </summary>
    public class ShopIcon {
      public ShopIcon(string imagePath, string text, ProductCategory category) {
        this.ImagePath = imagePath;
        this.Text = text;
        this.Category = category;
      }

      public string ImagePath { get; private set; }

      public string Text { get; private set; }

      public ProductCategory Category { get; private set; }
    }

    /// <summary>
    /// 初回起動時のみ初回起動フラグを立てる
    /// </summary>
    public static void SetFirstVisit() {
      // Written only while unset, so the value 1 is set on the first home view and never touched
      // by later calls.
      if (!SelmeVel.PeLocalStorage.FirstHomeViewed.HasValue) {
        SelmeVel.PeLocalStorage.FirstHomeViewed = 1;
      }
    }

    /// <summary>
    /// Read-only banner data; TransitionParameter is an untyped optional payload that defaults to
    /// null, and how it is read depends on TransitionType.
    /// </summary>
    public class Banner {
      public Banner(string imagePath, BannerTransitionType transitionType, object transitionParameter = null) {
        this.ImagePath = imagePath;
        this.TransitionType = transitionType;
        this.TransitionParameter = transitionParameter;
      }

      public string ImagePath { get; private set; }

      public BannerTransitionType TransitionType { get; private set; }

      public object TransitionParameter { get; private set; }
    }

    /// <summary>
    /// ホーム情報を取得
    /// </summary>
    public static void FetchHomeInfo(Action onSuccess) {
      // The registration id is sent in the request together with the platform and the Mi push
      // service type.
      var regId = ThirdPlatformSupport.Instance.GetRegId();
      new FetchHomeInfo().Send(
        new FetchHomeInfoRequest(
          PlatformDM.GetPlatform(),
          regId,
          PushServiceType.Mi),
        res => {
          // The user model is updated before HomeState is replaced, and onSuccess runs only from
          // this handler after every State field is set, so the callback always sees the new data.
          UserModelDiffDM.UpdateUserModel(res.UserModel);
          State.Inst.HomeState = new SelmeVel.HomeState(res);
          State.Inst.MainteIdolIds = res.MainteIdolIds;
          State.Inst.LiveEventList = res.LiveEventList; // 外部でHomeState使うとclockになっちゃうからここで持つ
          State.Inst.LiveCampaignList = res.LiveCampaignList; // 外部でHomeState使うとclockになっちゃうからここで持つ
          onSuccess();
        });
    }

    /// <summary>
    /// ゴールドのみ更新
    /// </summary>
    public static void RefreshGold() {
      // Only the user model diff is applied; HomeState and the other State fields keep their
      // previous values.
      new RefreshSnsCoin().Send(
        res => {
          UserModelDiffDM.UpdateUserModel(res.UserModel);
        });
    }

    #region Notification

    /// <summary>
    /// 画面上部の通知情報を取得（データがなければ何かサーバから取得している訳ではない）
    /// </summary>
    public static void FetchTopNotifications(Action<List<Banner>, int, int, int, ShopIcon, bool, bool> onSuccess, Action onUpdateAsset) {
      // Before the main tutorial is cleared the callback gets an empty banner list, zero counts, a
      // null shop icon and false flags, without touching HomeState.
      if (!UserDM.IsTutorialMainPlayClear) {
        onSuccess(new List<Banner>(), 0, 0, 0, null, false, false);
        return;
      }

      // When the asset database is not the latest, onUpdateAsset runs instead and onSuccess is not
      // called at all.
      if (!MasterData.IsLatestAssetDb) {
        onUpdateAsset();
        return;
      }

      // The three counts are capped at DisplayMaxNoticeBadgeCount; for example with a cap of 99
      // and 150 presents the badge gets 99. Order is banners, presents, unread notices, pending
      // friend approvals, shop icon, new-gacha flag, level-up-campaign flag.
      onSuccess(
        State.Inst.HomeState.TopBannerList,
        Math.Min(State.Inst.HomeState.PresentCount, Constant.DisplayMaxNoticeBadgeCount),
        Math.Min(State.Inst.HomeState.NoticeUnreadCount, Constant.DisplayMaxNoticeBadgeCount),
        Math.Min(State.Inst.HomeState.FriendApprovalPenddingCount, Constant.DisplayMaxNoticeBadgeCount),
        State.Inst.HomeState.TopShopAppealBanner,
        State.Inst.HomeState.IsNewGacha,
        State.Inst.HomeState.IsLevelUpCampaign);
    }
    #endregion

    #region Love

    /// <summary>
    /// 愛情度を贈る
    /// </summary>
    /// <param name="idolId"></param>
    /// <param name="isVerticalTouchMode">縦画面操作かどうか</param>
    /// <param name="callback">成功したら真</param>
    public static void AddLove(int idolId, bool isVerticalTouchMode, Action<bool, LoveInfo> callback) {
      // CanAddLove is checked before this tap is counted, and it may itself reset the counters or
      // open a new local window as a side effect.
      if (!CanAddLove()) {
        callback(false, null);
        return;
      }

      // The tap is counted per orientation; a missing counter is treated as 0, so the first tap
      // stores 1.
      if (isVerticalTouchMode) {
        var count = PeLocalStorage.TapLoveVerticalCount.HasValue ? PeLocalStorage.TapLoveVerticalCount.Value : 0;
        SelmeVel.PeLocalStorage.TapLoveVerticalCount = count + 1;
      }
      else {
        var count = PeLocalStorage.TapLoveHorizontalCount.HasValue ? PeLocalStorage.TapLoveHorizontalCount.Value : 0;
        SelmeVel.PeLocalStorage.TapLoveHorizontalCount = count + 1;
      }

      // Both counters are re-read so the request carries every tap accumulated since the last send
      // in either orientation; the check below only fails if stored values were zero or negative.
      var horizontalCount = PeLocalStorage.TapLoveHorizontalCount.HasValue ? PeLocalStorage.TapLoveHorizontalCount.Value : 0;
      var verticalCount = PeLocalStorage.TapLoveVerticalCount.HasValue ? PeLocalStorage.TapLoveVerticalCount.Value : 0;

      if (horizontalCount <= 0 && verticalCount <= 0) {
        callback(false, null);
        return;
      }

      // With no clock value the timestamp is 0, which makes diff zero or negative and so always
      // inside the limit window.
      var timestamp = Clock.Timestamp.HasValue ? Clock.Timestamp.Value : 0L;
      var diff = timestamp - State.Inst.UserModel.UserStatus.LastLoveSentAt;

      // Inside the window and at or over the server's sent count, no request is made and the tap
      // stays counted locally.
      if (diff <= Constant.HomeTapLimitTime
        && State.Inst.UserModel.UserStatus.SentLoveCount >= Constant.HomeTapLimitCount) {
        callback(false, null);
        return;
      }

      new SendLove().Send(
        new SendLoveRequest(horizontalCount, verticalCount),
        res => {
          // 送る前の情報を覚えておく
          var beforeUserModel = new UserModel(State.Inst.UserModel);

          UserModelDiffDM.UpdateUserModel(res.UserModel);
          InfoTriggerCoreDM.SetInfoTrigger(beforeUserModel);

          // The remaining allowance is the limit minus the server's sent count, e.g. limit 10 and
          // 4 sent gives 6; counters go to 0 and LastTappedAt to "0" so the next CanAddLove sees
          // no open local window.
          SelmeVel.PeLocalStorage.LimitTapCount = Constant.HomeTapLimitCount - State.Inst.UserModel.UserStatus.SentLoveCount;
          SelmeVel.PeLocalStorage.TapLoveHorizontalCount = 0;
          SelmeVel.PeLocalStorage.TapLoveVerticalCount = 0;
          SelmeVel.PeLocalStorage.LastTappedAt = "0";
          callback(true, new LoveInfo(idolId, beforeUserModel));
        });
    }

    #region LoveInfo

    /// <summary>
    /// Built after the state update: "after" values come from UserDM and "before" values from the
    /// snapshot. Each LevelGuageList entry is a (start, end) fill ratio for one love level, in
    /// order from the starting level.
    /// </summary>
    public class LoveInfo {
      public int BeforeLoveLevel { get; private set; }
      public int AfterLoveLevel { get; private set; }
      public int GainLove { get; private set; }
      public List<Jackpot.Tuple<float, float>> LevelGuageList { get; private set; }
      public RGBA IdolColor { get; private set; }
      public string IdolName { get; private set; }
      public string LoveGaugeParticleName { get; private set; }
      public LoveInfo(int idolId, UserModel beforeUserModel) {
        var afterUserIdol = UserDM.UserIdolByIdolId[idolId];
        var beforeUserIdol = beforeUserModel.UserIdolByIdolId[idolId];
        var idolMaster = IdolMaster.Get(idolId);

        this.IdolColor = new RGBA(idolMaster.ThemeColor);
        // The "00" format pads to two digits, so Id 3 becomes "03".
        this.LoveGaugeParticleName = idolMaster.Id.ToString("00"); // Effectファイルが五十音順で名前つけてあるのでindex渡して対応を取る。 敢えてNameではなくIdを使って03枝垂れは能動にしてある
        this.IdolName = IdolMaster.Get(idolId).ResourceIdName;

        // 四則演算がinteger除算になってしまうので少数点をゲット
        this.BeforeLoveLevel = beforeUserIdol.LoveLevel;
        // GainLove is the difference in raw love points, not in levels.
        this.GainLove = afterUserIdol.Love - beforeUserIdol.Love;
        this.AfterLoveLevel = afterUserIdol.LoveLevel;

        // レベルに応じて分割して格納していく
        this.LevelGuageList = new List<Jackpot.Tuple<float, float>>();
        // Same level gives one segment within it; with thresholds 100 and 200, love 120 then 150
        // yields (0.2, 0.5). Without a next-level row (top level) a fixed (1, 1) is added.
        if (BeforeLoveLevel == AfterLoveLevel) { // レベルが上がっていない場合。
          var bothLevel = IdolLoveLevelMaster.Get(AfterLoveLevel);
          var afterLevel = IdolLoveLevelMaster.Get(AfterLoveLevel + 1);
          if (afterLevel != null) {
            var beforeRatio = (float)(beforeUserIdol.Love - bothLevel.Love) / (float)(afterLevel.Love - bothLevel.Love);
            var afterRatio = (float)(afterUserIdol.Love - bothLevel.Love) / (float)(afterLevel.Love - bothLevel.Love);
            LevelGuageList.Add(new Jackpot.Tuple<float, float>(beforeRatio, afterRatio));
          }
          else {
            LevelGuageList.Add(new Jackpot.Tuple<float, float>(1f, 1f)); // 1,1で渡せば増減値0の表示になるので大丈夫
          }
        }
        else { // レベルが上がった場合
          // レベル別の表示
          for (var loveLvl = this.BeforeLoveLevel; loveLvl < this.AfterLoveLevel; loveLvl++) {
            var bothLevel = IdolLoveLevelMaster.Get(loveLvl);
            var afterLevel = IdolLoveLevelMaster.Get(loveLvl + 1);

            if (loveLvl == this.BeforeLoveLevel) { // レベルアップ発生時のレベル
              var beforeRatio = (float)(beforeUserIdol.Love - bothLevel.Love) / (float)(afterLevel.Love - bothLevel.Love);
              LevelGuageList.Add(new Jackpot.Tuple<float, float>(beforeRatio, 1));
            }
            else {
              LevelGuageList.Add(new Jackpot.Tuple<float, float>(0, 1)); // 途中段階は0->1で渡す
            }
          }

          { // 最終段階
            // The new level's segment runs from 0 to the current ratio; if that level has no
            // next-level row, no final entry is added.
            var bothLevel = IdolLoveLevelMaster.Get(this.AfterLoveLevel); // レベルアップ後のレベル
            var afterLevel = IdolLoveLevelMaster.Get(AfterLoveLevel + 1);
            if (afterLevel != null) {
              var afterRatio = (float)(afterUserIdol.Love - bothLevel.Love) / (float)(afterLevel.Love - bothLevel.Love);
              LevelGuageList.Add(new Jackpot.Tuple<float, float>(0, afterRatio));
            }
          }
        }
      }
    }

    /// <summary>
    /// 愛情度を贈れるまでのクールタイム
    /// </summary>
    /// <returns></returns>
    public static bool CanAddLove() {
      // Returns whether one more tap may be counted. LastTappedAt holds the start of the local
      // window as a timestamp string, "0" meaning none is open; a missing clock value counts as
      // timestamp 0.
      var timestamp = Clock.Timestamp.HasValue ? Clock.Timestamp.Value : 0L;
      var localSent = Convert.ToInt64(PeLocalStorage.LastTappedAt != null ? PeLocalStorage.LastTappedAt : "0");
      var tappedAtDiff = timestamp - State.Inst.UserModel.UserStatus.LastLoveSentAt;

      // If the server's last send is inside the limit time while a local window is open, the local
      // counters and window are cleared and the allowance is rebuilt from the server's sent count;
      // localSent becomes 0.
      if (tappedAtDiff <= Constant.HomeTapLimitTime && localSent != 0L) {
        SelmeVel.PeLocalStorage.TapLoveHorizontalCount = 0;
        SelmeVel.PeLocalStorage.TapLoveVerticalCount = 0;
        SelmeVel.PeLocalStorage.LastTappedAt = "0";
        SelmeVel.PeLocalStorage.LimitTapCount = Constant.HomeTapLimitCount - State.Inst.UserModel.UserStatus.SentLoveCount;

        localSent = Convert.ToInt64(PeLocalStorage.LastTappedAt);
      }

      var horizontalCount = PeLocalStorage.TapLoveHorizontalCount.HasValue ? PeLocalStorage.TapLoveHorizontalCount.Value : 0;
      var verticalCount = PeLocalStorage.TapLoveVerticalCount.HasValue ? PeLocalStorage.TapLoveVerticalCount.Value : 0;
      // A missing stored limit falls back to HomeTapLimitCount.
      var limit = PeLocalStorage.LimitTapCount.HasValue ? PeLocalStorage.LimitTapCount.Value : Constant.HomeTapLimitCount;

      // The server-side limit wins: within the window and at or over the count, no tap is allowed
      // whatever the local counters say.
      if(tappedAtDiff <= Constant.HomeTapLimitTime && State.Inst.UserModel.UserStatus.SentLoveCount >= Constant.HomeTapLimitCount) {
        return false;
      }

      // 送った経験がなく、サーバのデータからして送れないと出た後
      // または送った経験があり、TapLimitTime経ってたら良い
      if ((localSent == 0L && tappedAtDiff > Constant.HomeTapLimitTime)
        || (localSent != 0L && timestamp - localSent > Constant.HomeTapLimitTime)) {
        // A new window starts now and the allowance becomes pending taps plus the limit count, so
        // taps already counted don't use up the new allowance; with 3 pending and a limit of 10 it
        // becomes 13.
        SelmeVel.PeLocalStorage.LastTappedAt = timestamp.ToString();
        SelmeVel.PeLocalStorage.LimitTapCount = horizontalCount + verticalCount + Constant.HomeTapLimitCount;
        limit = PeLocalStorage.LimitTapCount.HasValue ? PeLocalStorage.LimitTapCount.Value : 0;
      }

      // A tap is allowed only while the pending total is below the limit, e.g. 12 of 13 passes and
      // 13 of 13 fails.
      if ((horizontalCount + verticalCount) >= limit) {
        return false;
      }
      return true;
    }
    #endregion
    #endregion

    #region HomeBgm

    public static SoundEvent GetHomeBgm() {
      // The birthday track overrides the time of day.
      if (UserDM.IsUserBirthday()) {
        return SoundEvent.BgmBirthday;
      }
      // Clock.Timestamp.Value is read without the zero fallback used by the love methods, so a
      // timestamp must already be set.
      var localTime = TimeDM.ToLocalTime(Clock.Timestamp.Value);
      var currentHour = localTime.Hour;
      // Morning covers [BgmMorningStartsAt, BgmNoonStartsAt), noon covers [BgmNoonStartsAt,
      // BgmEveningStartsAt); every other hour, including those before morning starts, gets the
      // evening track.
      if (currentHour >= Constant.BgmMorningStartsAt
        && currentHour < Constant.BgmNoonStartsAt) {
        return SoundEvent.BgmHomeMorning;
      }
      else if (currentHour >= Constant.BgmNoonStartsAt
        && currentHour < Constant.BgmEveningStartsAt) {
        return SoundEvent.BgmHomeNoon;
      }
      else {
        return SoundEvent.BgmHomeEvening;
      }
    }

    /// <summary>
    /// ユーザ誕生日のホームで流すBGM
    /// </summary>
    /// <returns></returns>
    public static SoundEvent GetUserBirthdaySubsceneBgm() {
      // Returns the birthday BGM unconditionally, without checking the date.
      return SoundEvent.BgmBirthday;
    }
    #endregion

    #region DataLink

    /// <summary>
    /// ポップアップ情報とかを参照してデータ連携を推奨すべきか否か切り替え
    /// </summary>
    /// <returns></returns>
    public static bool IsRecommendDataLink() {
      // 既にポップアップを出していたらそのユーザには推奨処理出さない
      if (SelmeVel.PeLocalStorage.HomeDataLinkPopup == 1) {
        // A stored 1 means a true result was already returned once, so the recommendation comes at
        // most once per local storage.
        return false;
      }

      // データ連携している
      if (State.Inst.VerifyFlag.IsLinked) {
        return false;
      }

      // With LinkDataLoginDays of 3, a user with 2 login days gets false and is checked again on
      // later calls.
      if (State.Inst.UserModel.UserStatus.LoginDays < LinkDataLoginDays) {
        return false;
      }

      if (UserDM.IsUserBirthday()) {
        // ボイスを聞いた後じゃない
        if (SelmeVel.PeLocalStorage.IsReadUserBirthdayVoiceMotion == null) {
          // On the user's birthday the recommendation waits until the birthday voice flag has been
          // stored.
          return false;
        }
      }

      // The flag is set before returning true, so calling this method consumes the one-time
      // recommendation even if the caller shows nothing.
      SelmeVel.PeLocalStorage.HomeDataLinkPopup = 1;
      return true;
    }
    #endregion

    #region Mission
    /// <summary>
    /// ミッション一覧を表示優先順で取得
    /// </summary>
    /// <returns></returns>
    public static IList<Mission> GetMission() {
      // Every returned row is kept, lower stages of the same mission included, sorted by
      // DisplayPriority ascending.
      var missions = MissionDM.GetMissionList();

      // ミッション単位に一番高いステージを引っ張る
      var missionTopStageDict = missions.GroupBy(m => m.Mission)
        .ToDictionary(m => m.Key, m => m.OrderByDescending(row => row.Stage).First().Stage);

      // 優先順位でソートして返却
      var missionList = missions.OrderBy(m => m.DisplayPriority)
        .Select(m => new Mission(m)).ToList();

      // Receives each mission's highest stage, e.g. rows for mission A at stages 1 and 3 give A
      // mapped to 3; this runs on every call.
      MissionDM.SetReadMissionIds(missionTopStageDict);

      return missionList;
    }
    #endregion

    /// <summary>
    /// ビリやり再開
    /// </summary>
    /// <param name="callback">ビリングのプロセス終わったらコールバック呼ぶやーつ</param>
    public static void BillingResume(Action callback = null) {
      // ビリング処理再開
      if (Billing.IsBillingSupported() && !State.Inst.IsExecuteBillingResume) {
        // The flag is set only inside the completion callback, so a second call made while Resume
        // is still running starts another resume.
        LoadingSubject.OnStart(true);
        Billing.Resume(() => {
          State.Inst.IsExecuteBillingResume = true;
          LoadingSubject.OnFinish(true);
          if (callback != null) {
            callback();
          }
        });
      }
      else {
        // The optional callback also runs when billing is unsupported or was already resumed, so
        // callers can always chain on it.
        if (callback != null) {
          callback();
        }
      }
    }

    #region Sale

    /// <summary>
    /// Copies message and category from a master row; GetSaleInfo builds it from the active row.
    /// </summary>
    public class SaleInfo{
      public SaleInfo(SalePopupMessageMaster.Row salePopupMessageMaster){
        Message = salePopupMessageMaster.Message;
        Category = salePopupMessageMaster.Category;
      }

      public string Message { get; private set; }
      public ProductCategory Category { get; private set;}
    }

    /// <summary>
    /// 販売アピール情報を返します。アピール対象の販売がなければnull
    /// </summary>
    /// <returns>情報</returns>
    public static SaleInfo GetSaleInfo() {
      // The first row in display_order whose StartAt ≤ now < EndAt is used, so EndAt itself is
      // excluded and an earlier-ordered active row hides later ones.
      var timestamp = Clock.Timestamp.Value;
      var saleMessage = SalePopupMessageMaster.Select("ORDER BY display_order ASC")
      .FirstOrDefault(m => m.StartAt <= timestamp && timestamp < m.EndAt);

      if (saleMessage == null) {
        return null;
      }

      return new SaleInfo(saleMessage);
    }

    #endregion

    public static LiveResultDM.IdolLovePointTable GetIdolLovePointTable(int cardId, int level) {
      // Builds a new table from the card id and level on each call.
      return new LiveResultDM.IdolLovePointTable(cardId, level);
    }
  }

}
