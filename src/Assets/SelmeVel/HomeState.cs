/*
 * Holds the state shown on the home screen, built either empty or from a FetchHomeInfoResponse.
 * The response constructor turns banner entries into Banner and ShopIcon objects and copies the
 * other fields straight across. NoticeUnreadCount is derived from the three per-category unread
 * counts on each read. FixedTip and ChosenTipId are set only when the response names a fixed tip.
 */
using SelmeVel.Structure;
using System.Collections.Generic;
using System.Linq;
using Penguin.DM;
using static Penguin.DM.HomeDM;

namespace SelmeVel {
	public class HomeState {
		/// <summary>
		/// Starts every list and dictionary empty and every nullable reference as null, so callers
		/// can count or enumerate the collections without null checks.
		/// </summary>
		public HomeState() {
			this.TopBannerList = new List<Banner>();
			this.PresentCount = 0;
			this.NoticeInfoUnreadCount = 0;
			this.NoticeUpdateUnreadCount = 0;
			this.NoticeBugUnreadCount = 0;
			this.FriendApprovalPenddingCount = 0;
			this.TopShopAppealBanner = null;
			this.IsNewGacha = false;
			this.IsLevelUpCampaign = false;
			this.LoginBonus = null;
			this.SpecialLoginBonus = new List<SpecialLoginBonus>();
			this.MemorialLoginBonus = null;
			this.UserBirthdayBonus = null;
			this.IdolBirthdayBonus = new List<IdolBirthdayBonus>();
			this.VoiceConditionPeriod = new Dictionary<int, List<VoiceConditionPeriod>>();
			this.VoiceConditionIdolBirthday = new Dictionary<int, List<VoiceConditionIdolBirthday>>();
			this.AppealNotices = new List<AppealNoticeItem>();
			this.FixedTip = false;
			this.ChosenTipId = null;
		}

		/// <summary>
		/// The list and dictionary properties get the response's own objects rather than copies, so
		/// changing one here also changes the response; unlike the empty constructor, these can be
		/// null if the response leaves them null.
		/// </summary>
		public HomeState(FetchHomeInfoResponse res) {
			// Each banner entry becomes a Banner from its image path, transition type and
			// parameter; res.TopBannerList must not be null, or the query throws
			// ArgumentNullException.
			this.TopBannerList = (from f in res.TopBannerList
			select new Banner(f.ImagePath, f.TransitionType, f.TransitionParameter)).ToList<Banner>();
			this.PresentCount = res.PresentCount;
			this.NoticeInfoUnreadCount = res.NoticeInfoUnreadCount;
			this.NoticeUpdateUnreadCount = res.NoticeUpdateUnreadCount;
			this.NoticeBugUnreadCount = res.NoticeBugUnreadCount;
			this.FriendApprovalPenddingCount = res.FriendApprovalPenddingCount;
			// A null shop banner stays null instead of producing an empty ShopIcon.
			this.TopShopAppealBanner = ((res.TopShopApealBanner != null) ? new ShopIcon(res.TopShopApealBanner.ImagePath, res.TopShopApealBanner.Text, res.TopShopApealBanner.Category) : null);
			this.IsNewGacha = res.IsNewGacha;
			this.IsLevelUpCampaign = res.IsLevelUpCampaign;
			this.LoginBonus = res.LoginBonus;
			this.SpecialLoginBonus = res.SpecialLoginBonusList;
			this.MemorialLoginBonus = res.MemorialLoginBonus;
			this.UserBirthdayBonus = res.UserBirthdayBonus;
			this.IdolBirthdayBonus = res.IdolBirthdayBonus;
			this.VoiceConditionPeriod = res.VoiceConditionPeriod;
			this.VoiceConditionIdolBirthday = res.VoiceConditionIdolBirthday;
			this.AppealNotices = res.AppealNotices;
			// Without a FixedTipId, FixedTip keeps its default false and ChosenTipId stays null.
			if (res.FixedTipId != null) {
				this.FixedTip = true;
				this.ChosenTipId = res.FixedTipId;
			}
		}

		public List<Banner> TopBannerList {
			get;
			set;
		}

		public int PresentCount {
			get;
			set;
		}

		public int NoticeInfoUnreadCount {
			get;
			set;
		}

		public int NoticeUpdateUnreadCount {
			get;
			set;
		}

		public int NoticeBugUnreadCount {
			get;
			set;
		}

		/// <summary>
		/// Computed on each read, so it always matches the current counts: 2 info, 1 update and 0
		/// bug notices give 3.
		/// </summary>
		public int NoticeUnreadCount {
			get {
				return this.NoticeInfoUnreadCount + this.NoticeUpdateUnreadCount + this.NoticeBugUnreadCount;
			}
		}

		public int FriendApprovalPenddingCount {
			get;
			set;
		}

		public ShopIcon TopShopAppealBanner {
			get;
			set;
		}

		public bool IsNewGacha {
			get;
			set;
		}

		public bool IsLevelUpCampaign {
			get;
			set;
		}

		public LoginBonus LoginBonus {
			get;
			set;
		}

		public MemorialLoginBonus MemorialLoginBonus {
			get;
			set;
		}

		public List<SpecialLoginBonus> SpecialLoginBonus {
			get;
			set;
		}

		public UserBirthdayBonus UserBirthdayBonus {
			get;
			set;
		}

		public List<IdolBirthdayBonus> IdolBirthdayBonus {
			get;
			set;
		}

		public Dictionary<int, List<VoiceConditionPeriod>> VoiceConditionPeriod {
			get;
			set;
		}

		public Dictionary<int, List<VoiceConditionIdolBirthday>> VoiceConditionIdolBirthday {
			get;
			set;
		}

		public List<AppealNoticeItem> AppealNotices {
			get;
			set;
		}

        /// <summary>
        /// True only when the response carried a FixedTipId; the empty constructor sets it false.
        /// </summary>
        public bool FixedTip {
            get;
            set;
        }

        public int? ChosenTipId {
            get;
			set;
        }
    }
}
