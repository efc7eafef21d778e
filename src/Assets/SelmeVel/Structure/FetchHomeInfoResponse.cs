using System.Collections.Generic;
using Penguin.DM.Dbapi;

namespace SelmeVel.Structure
{
    /// <summary>
    /// Collects home screen data in one reply. Reference members such as lists, dictionaries and
    /// bonus objects stay null when not filled, while the unread and pending counts fall back to 0.
    /// The two voice-condition dictionaries map a priority to a list, so one priority can hold
    /// several conditions. FixedTipId is nullable, so having no fixed tip is distinct from tip 0.
    /// </summary>
    public class FetchHomeInfoResponse : IDeserializable
    {
        public FetchHomeInfoResponse() { }
        /// <summary>
        /// UserModel is the same type that FinishLiveResponse, GachaDrawResponse and
        /// GachaListResponse also return.
        /// </summary>
        public UserModel UserModel { get; set; }
        /// <summary>
        /// トップバナーリスト
        /// </summary>
        public List<TopBanner> TopBannerList { get; set; }
        /// <summary>
        /// プレゼントBOX
        /// </summary>
        public int PresentCount { get; set; }
        /// <summary>
        /// お知らせ情報
        /// </summary>
        public int NoticeInfoUnreadCount { get; set; }
        /// <summary>
        /// アップデート情報
        /// </summary>
        public int NoticeUpdateUnreadCount { get; set; }

        /// <summary>
        /// 不具合情報
        /// </summary>
        public int NoticeBugUnreadCount { get; set; }

        /// <summary>
        /// 承認保留数
        /// </summary>
        public int FriendApprovalPenddingCount { get; set; }

        /// <summary>
        /// トップSHOPアピール
        /// </summary>
        public TopShopAppealBanner TopShopApealBanner { get; set; }
        /// <summary>
        /// 新作ガチャ有無
        /// </summary>
        public bool IsNewGacha { get; set; }
        /// <summary>
        /// レベルアップキャンペーン
        /// </summary>
        public bool IsLevelUpCampaign { get; set; }
        /// <summary>
        /// ボイス再生条件（期間開始）
        /// キー：優先度
        /// </summary>
        public Dictionary<int, List<VoiceConditionPeriod>> VoiceConditionPeriod { get; set; }
        /// <summary>
        /// ボイス再生条件（アイドル誕生日）
        /// キー：優先度
        /// </summary>
        public Dictionary<int, List<VoiceConditionIdolBirthday>> VoiceConditionIdolBirthday { get; set; }

        /// <summary>
        /// 開催中ライブイベントキャンペーンリスト
        /// </summary>
        public List<LiveCampaign> LiveCampaignList { get; set; }

        /// <summary>
        /// ライブイベントリスト
        /// </summary>
        public List<LiveEvent> LiveEventList { get; set; }
        /// <summary>
        /// 固定表示するTips
        /// </summary>
        public int? FixedTipId { get; set; }

        /// <summary>
        /// バージョンごとに表示するアピール告知用アイテムリスト
        /// </summary>
        public List<AppealNoticeItem> AppealNotices { get; set; }

        /// <summary>
        /// 掲示板のログインボーナス
        /// </summary>
        public LoginBonus LoginBonus { get; set; }

        /// <summary>
        /// 掲示板の特殊ログインボーナス
        /// </summary>
        public List<SpecialLoginBonus> SpecialLoginBonusList { get; set; }

        /// <summary>
        /// 掲示板のメモリアルログインボーナス
        /// </summary>
        public MemorialLoginBonus MemorialLoginBonus { get; set; }

        /// <summary>
        /// 掲示板のユーザーバースデーボーナス
        /// </summary>
        public UserBirthdayBonus UserBirthdayBonus { get; set; }

        /// <summary>
        /// 掲示板のアイドルバースデーボーナス
        /// </summary>
        public List<IdolBirthdayBonus> IdolBirthdayBonus { get; set; }

        /// <summary>
        /// 現在メンテ中のアイドルID
        /// </summary>
        public List<int> MainteIdolIds { get; set; }
    }
}
