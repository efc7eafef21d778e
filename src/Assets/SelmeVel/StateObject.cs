/*
 * Holds the client's session-wide state, built once from a login response and then read and
 * replaced through public properties by the rest of the app. The constructor copies user, link,
 * terms and legacy fields from the response. It derives the favorite idol's card and fixes billing
 * limits. Lists, dictionaries and sets start empty and live-flow states start null, so readers of
 * those collections need no null checks right after login.
 */
using System.Collections.Generic;
using SelmeVel.Structure;
using Penguin.DM;
using UnityEngine;

namespace SelmeVel
{
    public class StateObject
    {
        #region DebugState

        /// <summary>
        /// Non-null after construction, because the constructor substitutes a fresh instance when
        /// none is passed; the public setter can still replace it.
        /// </summary>
        public DebugState DebugState { get; set; }

        #endregion

        #region Near to VS

        /// <summary>
        /// Stays 0 when the login response has no favorite idol, since the constructor only assigns
        /// it in that branch.
        /// </summary>
        public int FavoriteIdolCardId { get; set; }

        #endregion

        #region near to real

        /// <summary>
        /// Both live states are explicitly reset to null by the constructor.
        /// </summary>
        public LivePerformanceState LivePerformanceState { get; set; }
        public LiveResultState LiveResultState { get; set; }

        #endregion

        #region present

        /// <summary>
        /// Only the constructor assigns this, taking it directly from the login response.
        /// </summary>
        public UserModel UserModel { get; private set; }

        // リンクユーザー情報
        public LinkedInfo LinkedInfo { get; private set; }

        // 利用制限に関する情報
        public UserBillingInfo UserBillingInfo { get; private set; }

        /// <summary>
        /// Not touched by the constructor, so it starts null.
        /// </summary>
        public int? Live2DCardId { get; set; }

        // StorySoundValidation用
        //  - スクリプト内音声と再生した音声IDのすり合わし
        public List<string> StorySoundListForValidation { get; set; }

        // ホーム画面で使用された声のモーションのID
        public System.Collections.Generic.HashSet<string> UsedVoiceMotionId { get; set; }

        // ホーム画面で再生させる声モーションのID(nullはランダム)
        public string ChosenVoiceMotionId { get; set; }

        // ホーム画面のステート
        public HomeState HomeState { get; set; }

        // InfoTriggerが済んだ判定のステート
        public Dictionary<Penguin.DM.Dbapi.InfoTrigger, string> InfoTriggerState { get; set; }

        // チュートリアルステート
        public Tutorial Tutorial { get; set; }

        /// <summary>
        /// Not touched by the constructor, so it starts null.
        /// </summary>
        public int? DefaultIdolStillId { get; set; }

        /// <summary>
        /// These three values come straight from the login response.
        /// </summary>
        public int TermsOfUseLatestVersion { get; set; }
        public string TermsOfUseText { get; set; }
        public string PrivacyPolicyText { get; set; }

        // 利用可能な公演リスト
        public List<LiveCampaign> LiveCampaignList { get; set; }

        // 利用可能なイベントリスト
        public List<LiveEvent> LiveEventList { get; set; }

        // 利用可能なイベント(swarmイベント)
        public LiveEventMarathon LiveEventMarathon { get; set; }

        // LiveEventMarathon更新時刻
        public long LiveEventMarathonRankingUpdatedAt { get; set; }

        // ガチャリスト
        public List<SelmeVel.Structure.GachaGroup> GachaGroupList { get; set; }

        /// <summary>
        /// Not set by the constructor, so it starts at 0.
        /// </summary>
        public int SelectedIdolId { get; set; }

        // 前回ライブ情報
        public PrevLiveInfo PrevLiveInfo { get; set; }

        // ライブ選択のステート
        public LiveSelectState LiveSelectState { get; set; }

        //UserLiveInfo
        // Key : ライブ種類とライブ難易度の組
        public Dictionary<Jackpot.Tuple<Penguin.DM.Dbapi.LiveCategory, Penguin.DM.Dbapi.LiveDifficulty>, IList<LiveSelectDM.UserLive>> UserLiveInfo { get; set; }

        // 外した時刻(nullなら外してない）
        public long? LastTookOffSuitAt { get; set; }

        // プレゼントBOXの中身リスト
        public List<PresentItem> PresentAllList { get; set; }
        // メンテナンスが入っているアイドルのリスト
        public List<int> MainteIdolIds { get; set; }

        /// <summary>
        /// Both billing flags start false because the constructor leaves them at their defaults.
        /// </summary>
        public bool IsExecuteBillingResume { get; set; }

        public bool IsBillingRequested { get; set; }

        #endregion

        #region deprecated

        /// <summary>
        /// Still copied from the login response even though grouped as deprecated.
        /// </summary>
        public VerifyIdFlag VerifyFlag { get; set; }
        public long TimeOffline { get; set; }
        public int TotalTimeOnline { get; set; }

        #endregion

        /// <summary>
        /// Dereferences res.UserModel and its UserStatus, so both must be non-null in the response.
        /// </summary>
        public StateObject(LoginResponse res, DebugState debugState = null)
        {
            UserModel = res.UserModel;
            VerifyFlag = res.VerifyFlag;
            TimeOffline = res.TimeOffline;
            TotalTimeOnline = res.TotalTimeOnline;
            SetUpUserBillingInfo(res);
            LinkedInfo = res.LinkedInfo;
            // The favorite idol id is nullable; for example, an id of 3 reads
            // UserIdolByIdolId[3].SelectedCardId, so that idol must be present in the map.
            if (res.UserModel.UserStatus.FavoriteIdolId != null)
            {
                FavoriteIdolCardId = res.UserModel.UserIdolByIdolId[(int)res.UserModel.UserStatus.FavoriteIdolId].SelectedCardId;
            }
            // ステート初期化
            ChosenVoiceMotionId = null;
            this.HomeState = new HomeState();
            this.InfoTriggerState = new Dictionary<Penguin.DM.Dbapi.InfoTrigger, string>();
            this.Tutorial = new Tutorial();
            this.TermsOfUseLatestVersion = res.TermsOfUseVersion;
            this.TermsOfUseText = res.TermsOfUseText;
            this.PrivacyPolicyText = res.PrivacyPolicyText;
            this.LiveCampaignList = new List<LiveCampaign>();
            this.GachaGroupList = new List<SelmeVel.Structure.GachaGroup>();
            LivePerformanceState = null;
            LiveResultState = null;
            LiveSelectState = null;
            LiveEventList = new List<LiveEvent>();
            LiveEventMarathon = null;
            LiveEventMarathonRankingUpdatedAt = 0;
            PrevLiveInfo = new PrevLiveInfo();
            // Lets callers carry a debug state across re-logins; otherwise a default one is
            // created.
            if (debugState == null)
            {
                this.DebugState = new DebugState();
            }
            else
            {
                this.DebugState = debugState;
            }
            UserLiveInfo = new Dictionary<Jackpot.Tuple<Penguin.DM.Dbapi.LiveCategory, Penguin.DM.Dbapi.LiveDifficulty>, IList<LiveSelectDM.UserLive>>();
            // Starts at the current clock timestamp rather than null.
            LastTookOffSuitAt = Clock.Timestamp.Value;
            PresentAllList = new List<PresentItem>();
            MainteIdolIds = new List<int>();
            UsedVoiceMotionId = new System.Collections.Generic.HashSet<string>();
        }

        /// <summary>
        /// Uses only Age from the response; the current value and the limit are fixed numbers.
        /// </summary>
        private void SetUpUserBillingInfo(LoginResponse res)
        {
            // 現在値は0固定、上限は int.MaxValue
            UserBillingInfo = new UserBillingInfo(0, int.MaxValue, res.Age);
        }
    }
}
