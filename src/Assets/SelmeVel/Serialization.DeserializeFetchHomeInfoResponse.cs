/*
 * Turns parsed JSON objects into Structure response and gacha types. The JSON arrives as
 * string-keyed dictionaries, with arrays as List<object> and integers expected to be boxed as
 * Int64. Each method creates an empty instance and fills its properties key by key. Required
 * scalars are read through the dictionary indexer and unboxed directly. Optional nested objects,
 * arrays, strings and nullable numbers are read through TryGetValue, and a null result leaves the
 * property null. Nested dictionaries are passed to the matching Deserialize method, so
 * DeserializeGacha, for example, is reached from both DeserializeGachaDrawResponse and
 * DeserializeGachaGroup.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Structure = SelmeVel.Structure;

namespace SelmeVel
{
    public static partial class Serialization
    {
        /// <summary>
        /// Builds a FetchHomeInfoResponse. The counts and the two flags are read through the
        /// indexer, so a missing key throws KeyNotFoundException and no instance is returned. Every
        /// other key is optional and leaves its property null when TryGetValue yields null.
        /// </summary>
        private static Structure.FetchHomeInfoResponse DeserializeFetchHomeInfoResponse(Dictionary<string, object> jsonDict)
        {
            var instance = new Structure.FetchHomeInfoResponse();

            var User_model = (Dictionary<string, object>)TryGetValue(jsonDict, "user_model");
            instance.UserModel = User_model != null ? DeserializeUserModel(User_model) : null; // Dictionary<string, object>
            var Top_banner_list = (List<object>)TryGetValue(jsonDict, "top_banner_list");
            // Each element is converted separately. A null element stays a null entry in the same
            // position, so the list keeps the JSON array's count and order. An element that is not
            // a dictionary throws InvalidCastException.
            instance.TopBannerList = Top_banner_list != null ? Top_banner_list.Select(m => m != null ? DeserializeTopBanner((Dictionary<string, object>)m) : null).ToList() : null; // Dictionary<string, object>
            // The value must be boxed exactly as Int64. Unboxing a boxed Int32 or Double throws
            // InvalidCastException even when the number would fit. In an unchecked context the
            // narrowing to int keeps only the low 32 bits, so 2147483648 becomes -2147483648.
            instance.PresentCount = (int)(System.Int64)jsonDict["present_count"];
            instance.NoticeInfoUnreadCount = (int)(System.Int64)jsonDict["notice_info_unread_count"];
            instance.NoticeUpdateUnreadCount = (int)(System.Int64)jsonDict["notice_update_unread_count"];
            instance.NoticeBugUnreadCount = (int)(System.Int64)jsonDict["notice_bug_unread_count"];
            instance.FriendApprovalPenddingCount = (int)(System.Int64)jsonDict["friend_approval_pendding_count"];
            var Top_shop_apeal_banner = (Dictionary<string, object>)TryGetValue(jsonDict, "top_shop_apeal_banner");
            instance.TopShopApealBanner = Top_shop_apeal_banner != null ? DeserializeTopShopAppealBanner(Top_shop_apeal_banner) : null; // Dictionary<string, object>
            // Unboxing to Boolean needs a boxed bool. A JSON null stored under this key makes the
            // unbox throw NullReferenceException, and any other type throws InvalidCastException.
            instance.IsNewGacha = (Boolean)jsonDict["is_new_gacha"];
            instance.IsLevelUpCampaign = (Boolean)jsonDict["is_level_up_campaign"];
            var Voice_condition_period = (List<object>)TryGetValue(jsonDict, "voice_condition_period");
            // The raw list goes to ToDict with two converters. The key converter unboxes Int64 and
            // narrows it to int. The value converter expects a list and turns each dictionary
            // element into a VoiceConditionPeriod, keeping null values and null elements as null.
            // Unlike the other optional fields, there is no null check before this call.
            instance.VoiceConditionPeriod = ToDict(Voice_condition_period, k => (int)(System.Int64)k, v => v != null ? ((List<object>)v).Select(m => m != null ? DeserializeVoiceConditionPeriod((Dictionary<string, object>)m) : null).ToList() : null);
            var Voice_condition_idol_birthday = (List<object>)TryGetValue(jsonDict, "voice_condition_idol_birthday");
            // Same shape as the period map above, but each value list is converted with
            // DeserializeVoiceConditionIdolBirthday.
            instance.VoiceConditionIdolBirthday = ToDict(Voice_condition_idol_birthday, k => (int)(System.Int64)k, v => v != null ? ((List<object>)v).Select(m => m != null ? DeserializeVoiceConditionIdolBirthday((Dictionary<string, object>)m) : null).ToList() : null);
            var Live_campaign_list = (List<object>)TryGetValue(jsonDict, "live_campaign_list");
            instance.LiveCampaignList = Live_campaign_list != null ? Live_campaign_list.Select(m => m != null ? DeserializeLiveCampaign((Dictionary<string, object>)m) : null).ToList() : null; // Dictionary<string, object>
            var Live_event_list = (List<object>)TryGetValue(jsonDict, "live_event_list");
            instance.LiveEventList = Live_event_list != null ? Live_event_list.Select(m => m != null ? DeserializeLiveEvent((Dictionary<string, object>)m) : null).ToList() : null; // Dictionary<string, object>
            // Unboxing the TryGetValue result to Int64? turns null into a null int? instead of
            // throwing. A boxed long is narrowed, so 42L becomes 42.
            instance.FixedTipId = (int?)(System.Int64?)TryGetValue(jsonDict, "fixed_tip_id");
            var Appeal_notices = (List<object>)TryGetValue(jsonDict, "appeal_notices");
            instance.AppealNotices = Appeal_notices != null ? Appeal_notices.Select(m => m != null ? DeserializeAppealNoticeItem((Dictionary<string, object>)m) : null).ToList() : null; // Dictionary<string, object>
            var Login_bonus = (Dictionary<string, object>)TryGetValue(jsonDict, "login_bonus");
            instance.LoginBonus = Login_bonus != null ? DeserializeLoginBonus(Login_bonus) : null; // Dictionary<string, object>
            var Special_login_bonus_list = (List<object>)TryGetValue(jsonDict, "special_login_bonus_list");
            instance.SpecialLoginBonusList = Special_login_bonus_list != null ? Special_login_bonus_list.Select(m => m != null ? DeserializeSpecialLoginBonus((Dictionary<string, object>)m) : null).ToList() : null; // Dictionary<string, object>
            var Memorial_login_bonus = (Dictionary<string, object>)TryGetValue(jsonDict, "memorial_login_bonus");
            instance.MemorialLoginBonus = Memorial_login_bonus != null ? DeserializeMemorialLoginBonus(Memorial_login_bonus) : null; // Dictionary<string, object>
            var User_birthday_bonus = (Dictionary<string, object>)TryGetValue(jsonDict, "user_birthday_bonus");
            instance.UserBirthdayBonus = User_birthday_bonus != null ? DeserializeUserBirthdayBonus(User_birthday_bonus) : null; // Dictionary<string, object>
            var Idol_birthday_bonus = (List<object>)TryGetValue(jsonDict, "idol_birthday_bonus");
            instance.IdolBirthdayBonus = Idol_birthday_bonus != null ? Idol_birthday_bonus.Select(m => m != null ? DeserializeIdolBirthdayBonus((Dictionary<string, object>)m) : null).ToList() : null; // Dictionary<string, object>
            var Mainte_idol_ids = (List<object>)TryGetValue(jsonDict, "mainte_idol_ids");
            // Elements are unboxed with no null check. A null inside this array throws
            // NullReferenceException instead of becoming a null entry, unlike the object lists
            // above.
            instance.MainteIdolIds = Mainte_idol_ids != null ? Mainte_idol_ids.Select(m => (int)(System.Int64)m).ToList() : null; // Int64

            return instance;
        }

        /// <summary>
        /// Reads only live_event_list, converting each element with the same DeserializeLiveEvent
        /// used by the home info response. A null from TryGetValue leaves LiveEventList null, not
        /// empty.
        /// </summary>
        private static Structure.FetchLiveEventListResponse DeserializeFetchLiveEventListResponse(Dictionary<string, object> jsonDict)
        {
            var instance = new Structure.FetchLiveEventListResponse();

            var Live_event_list = (List<object>)TryGetValue(jsonDict, "live_event_list");
            instance.LiveEventList = Live_event_list != null ? Live_event_list.Select(m => m != null ? DeserializeLiveEvent((Dictionary<string, object>)m) : null).ToList() : null; // Dictionary<string, object>

            return instance;
        }

        /// <summary>
        /// The reward list and the user list are read independently, so either can be null while
        /// the other is filled.
        /// </summary>
        private static Structure.FetchLiveEventMarathonRankingResponse DeserializeFetchLiveEventMarathonRankingResponse(Dictionary<string, object> jsonDict)
        {
            var instance = new Structure.FetchLiveEventMarathonRankingResponse();

            var Ranking_reward_list = (List<object>)TryGetValue(jsonDict, "ranking_reward_list");
            instance.RankingRewardList = Ranking_reward_list != null ? Ranking_reward_list.Select(m => m != null ? DeserializeLiveEventMarathonRankingReward((Dictionary<string, object>)m) : null).ToList() : null; // Dictionary<string, object>
            var Ranking_user_list = (List<object>)TryGetValue(jsonDict, "ranking_user_list");
            instance.RankingUserList = Ranking_user_list != null ? Ranking_user_list.Select(m => m != null ? DeserializeLiveEventMarathonRankingUser((Dictionary<string, object>)m) : null).ToList() : null; // Dictionary<string, object>

            return instance;
        }

        /// <summary>
        /// The single nested object is optional. A null from TryGetValue leaves LiveEventMarathon
        /// null, and nothing in it is validated here.
        /// </summary>
        private static Structure.FetchLiveEventMarathonResponse DeserializeFetchLiveEventMarathonResponse(Dictionary<string, object> jsonDict)
        {
            var instance = new Structure.FetchLiveEventMarathonResponse();

            var Live_event_marathon = (Dictionary<string, object>)TryGetValue(jsonDict, "live_event_marathon");
            instance.LiveEventMarathon = Live_event_marathon != null ? DeserializeLiveEventMarathon(Live_event_marathon) : null; // Dictionary<string, object>

            return instance;
        }

        private static Structure.FetchLiveListResponse DeserializeFetchLiveListResponse(Dictionary<string, object> jsonDict)
        {
            var instance = new Structure.FetchLiveListResponse();

            var Live_campaign_list = (List<object>)TryGetValue(jsonDict, "live_campaign_list");
            instance.LiveCampaignList = Live_campaign_list != null ? Live_campaign_list.Select(m => m != null ? DeserializeLiveCampaign((Dictionary<string, object>)m) : null).ToList() : null; // Dictionary<string, object>

            return instance;
        }

        /// <summary>
        /// The ranking list and the caller's own entry come from separate keys and use different
        /// converters: DeserializeRankingUser for list elements, DeserializeMyRankingUser for
        /// my_ranking.
        /// </summary>
        private static Structure.FetchLiveRankingResponse DeserializeFetchLiveRankingResponse(Dictionary<string, object> jsonDict)
        {
            var instance = new Structure.FetchLiveRankingResponse();

            var Ranking_users = (List<object>)TryGetValue(jsonDict, "ranking_users");
            instance.RankingUsers = Ranking_users != null ? Ranking_users.Select(m => m != null ? DeserializeRankingUser((Dictionary<string, object>)m) : null).ToList() : null; // Dictionary<string, object>
            var My_ranking = (Dictionary<string, object>)TryGetValue(jsonDict, "my_ranking");
            instance.MyRanking = My_ranking != null ? DeserializeMyRankingUser(My_ranking) : null; // Dictionary<string, object>

            return instance;
        }

        private static Structure.FetchLiveSupportersResponse DeserializeFetchLiveSupportersResponse(Dictionary<string, object> jsonDict)
        {
            var instance = new Structure.FetchLiveSupportersResponse();

            var Supporters = (List<object>)TryGetValue(jsonDict, "supporters");
            instance.Supporters = Supporters != null ? Supporters.Select(m => m != null ? DeserializeLiveSupporter((Dictionary<string, object>)m) : null).ToList() : null; // Dictionary<string, object>

            return instance;
        }

        /// <summary>
        /// Elements go through DeserializeMedalShopProduct. DeserializeFetchShopProductListResponse
        /// reads the same product_list key with DeserializeShopProduct, so the element type depends
        /// on which response is being read.
        /// </summary>
        private static Structure.FetchMedalShopProductListResponse DeserializeFetchMedalShopProductListResponse(Dictionary<string, object> jsonDict)
        {
            var instance = new Structure.FetchMedalShopProductListResponse();

            var Product_list = (List<object>)TryGetValue(jsonDict, "product_list");
            instance.ProductList = Product_list != null ? Product_list.Select(m => m != null ? DeserializeMedalShopProduct((Dictionary<string, object>)m) : null).ToList() : null; // Dictionary<string, object>

            return instance;
        }

        /// <summary>
        /// current_page, page_count and fetched_at are required and throw when missing. The notice
        /// list, the category counts and pre_fetched_at are optional.
        /// </summary>
        private static Structure.FetchNoticeListInfoResponse DeserializeFetchNoticeListInfoResponse(Dictionary<string, object> jsonDict)
        {
            var instance = new Structure.FetchNoticeListInfoResponse();

            var Notices = (List<object>)TryGetValue(jsonDict, "notices");
            instance.Notices = Notices != null ? Notices.Select(m => m != null ? DeserializeNoticeItem((Dictionary<string, object>)m) : null).ToList() : null; // Dictionary<string, object>
            instance.CurrentPage = (int)(System.Int64)jsonDict["current_page"];
            instance.PageCount = (int)(System.Int64)jsonDict["page_count"];
            var New_arrivals_counts = (List<object>)TryGetValue(jsonDict, "new_arrivals_counts");
            // Keys are turned into NoticeCategory with Enum.ToObject, which does not check that
            // the number names a defined member, so an unknown category still becomes a key.
            // Values are counts unboxed from Int64 and narrowed to int.
            instance.NewArrivalsCounts = ToDict(New_arrivals_counts, k => (Penguin.DM.Dbapi.NoticeCategory)Enum.ToObject(typeof(Penguin.DM.Dbapi.NoticeCategory), (Int64)k), v => (int)(System.Int64)v);
            // Stays 64-bit with no narrowing, unlike the counts above. pre_fetched_at on the next
            // line is its optional counterpart and becomes null when TryGetValue returns null.
            instance.FetchedAt = (Int64)jsonDict["fetched_at"];
            instance.PreFetchedAt = (Int64?)TryGetValue(jsonDict, "pre_fetched_at");

            return instance;
        }

        /// <summary>
        /// Converts a single notice with DeserializeNoticeItem, the same converter applied to each
        /// element of the notice list.
        /// </summary>
        private static Structure.FetchNoticeResponse DeserializeFetchNoticeResponse(Dictionary<string, object> jsonDict)
        {
            var instance = new Structure.FetchNoticeResponse();

            var Notice = (Dictionary<string, object>)TryGetValue(jsonDict, "notice");
            instance.Notice = Notice != null ? DeserializeNoticeItem(Notice) : null; // Dictionary<string, object>

            return instance;
        }

        private static Structure.FetchPresentResponse DeserializeFetchPresentResponse(Dictionary<string, object> jsonDict)
        {
            var instance = new Structure.FetchPresentResponse();

            var Present_items = (List<object>)TryGetValue(jsonDict, "present_items");
            instance.PresentItems = Present_items != null ? Present_items.Select(m => m != null ? DeserializePresentItem((Dictionary<string, object>)m) : null).ToList() : null; // Dictionary<string, object>

            return instance;
        }

        private static Structure.FetchShopProductListResponse DeserializeFetchShopProductListResponse(Dictionary<string, object> jsonDict)
        {
            var instance = new Structure.FetchShopProductListResponse();

            var Product_list = (List<object>)TryGetValue(jsonDict, "product_list");
            instance.ProductList = Product_list != null ? Product_list.Select(m => m != null ? DeserializeShopProduct((Dictionary<string, object>)m) : null).ToList() : null; // Dictionary<string, object>
            var User_billing_info = (Dictionary<string, object>)TryGetValue(jsonDict, "user_billing_info");
            instance.UserBillingInfo = User_billing_info != null ? DeserializeUserBilling(User_billing_info) : null; // Dictionary<string, object>
            // Optional. A null stays a null int?, and a boxed long is narrowed to int.
            instance.Age = (int?)(System.Int64?)TryGetValue(jsonDict, "age");

            return instance;
        }

        /// <summary>
        /// can_friend_request is required through the indexer. user_model and reward are optional
        /// and stay null when absent.
        /// </summary>
        private static Structure.FinishLiveResponse DeserializeFinishLiveResponse(Dictionary<string, object> jsonDict)
        {
            var instance = new Structure.FinishLiveResponse();

            var User_model = (Dictionary<string, object>)TryGetValue(jsonDict, "user_model");
            instance.UserModel = User_model != null ? DeserializeUserModel(User_model) : null; // Dictionary<string, object>
            var Reward = (Dictionary<string, object>)TryGetValue(jsonDict, "reward");
            instance.Reward = Reward != null ? DeserializeReward(Reward) : null; // Dictionary<string, object>
            instance.CanFriendRequest = (Boolean)jsonDict["can_friend_request"];

            return instance;
        }

        /// <summary>
        /// All three lists use DeserializeOtherUser but end in ToArray instead of ToList, so these
        /// properties get arrays. Null elements are kept as null entries.
        /// </summary>
        private static Structure.FriendListResponse DeserializeFriendListResponse(Dictionary<string, object> jsonDict)
        {
            var instance = new Structure.FriendListResponse();

            var Friend_list = (List<object>)TryGetValue(jsonDict, "friend_list");
            instance.FriendList = Friend_list != null ? Friend_list.Select(m => m != null ? DeserializeOtherUser((Dictionary<string, object>)m) : null).ToArray() : null; // Dictionary<string, object>
            var Friend_approval_pending_list = (List<object>)TryGetValue(jsonDict, "friend_approval_pending_list");
            instance.FriendApprovalPendingList = Friend_approval_pending_list != null ? Friend_approval_pending_list.Select(m => m != null ? DeserializeOtherUser((Dictionary<string, object>)m) : null).ToArray() : null; // Dictionary<string, object>
            var Friend_application_list = (List<object>)TryGetValue(jsonDict, "friend_application_list");
            instance.FriendApplicationList = Friend_application_list != null ? Friend_application_list.Select(m => m != null ? DeserializeOtherUser((Dictionary<string, object>)m) : null).ToArray() : null; // Dictionary<string, object>

            return instance;
        }

        /// <summary>
        /// Reads only error_key. A null from TryGetValue gives a null ErrorKey, and a value that is
        /// not a string throws InvalidCastException.
        /// </summary>
        private static Structure.FriendRecoverableExceptionResponse DeserializeFriendRecoverableExceptionResponse(Dictionary<string, object> jsonDict)
        {
            var instance = new Structure.FriendRecoverableExceptionResponse();

            instance.ErrorKey = (String)TryGetValue(jsonDict, "error_key");

            return instance;
        }

        /// <summary>
        /// id, draw_count, is_super_rare_confirm, cost and display_priority are required. name, the
        /// selectable idol list, the limit and the discount are optional, each converted by its own
        /// method when present.
        /// </summary>
        private static Structure.Gacha DeserializeGacha(Dictionary<string, object> jsonDict)
        {
            var instance = new Structure.Gacha();

            instance.Id = (int)(System.Int64)jsonDict["id"];
            instance.DrawCount = (int)(System.Int64)jsonDict["draw_count"];
            instance.Name = (String)TryGetValue(jsonDict, "name");
            instance.IsSuperRareConfirm = (Boolean)jsonDict["is_super_rare_confirm"];
            var Select_idol_list = (List<object>)TryGetValue(jsonDict, "select_idol_list");
            instance.SelectIdolList = Select_idol_list != null ? Select_idol_list.Select(m => m != null ? DeserializeGachaSelectIdol((Dictionary<string, object>)m) : null).ToList() : null; // Dictionary<string, object>
            var Gacha_limit = (Dictionary<string, object>)TryGetValue(jsonDict, "gacha_limit");
            instance.GachaLimit = Gacha_limit != null ? DeserializeGachaLimit(Gacha_limit) : null; // Dictionary<string, object>
            var Gacha_discount = (Dictionary<string, object>)TryGetValue(jsonDict, "gacha_discount");
            instance.GachaDiscount = Gacha_discount != null ? DeserializeGachaDiscount(Gacha_discount) : null; // Dictionary<string, object>
            instance.Cost = (int)(System.Int64)jsonDict["cost"];
            instance.DisplayPriority = (int)(System.Int64)jsonDict["display_priority"];

            return instance;
        }

        private static Structure.GachaCard DeserializeGachaCard(Dictionary<string, object> jsonDict)
        {
            var instance = new Structure.GachaCard();

            instance.CardId = (int)(System.Int64)jsonDict["card_id"];
            // The rate is read as a string, so a numeric JSON value here throws
            // InvalidCastException, while a null result leaves Rate null.
            instance.Rate = (String)TryGetValue(jsonDict, "rate");
            instance.DisplayPriority = (int)(Int64)jsonDict["display_priority"];

            return instance;
        }

        /// <summary>
        /// Reached from DeserializeGacha only when gacha_discount is present. All three keys are
        /// required and read through the indexer.
        /// </summary>
        private static Structure.GachaDiscount DeserializeGachaDiscount(Dictionary<string, object> jsonDict)
        {
            var instance = new Structure.GachaDiscount();

            // Enum.ToObject accepts any Int64, including numbers that match no named
            // GachaDiscountType member, so an unknown discount type still produces an enum value.
            instance.DiscountType = (Penguin.DM.Dbapi.GachaDiscountType)Enum.ToObject(typeof(Penguin.DM.Dbapi.GachaDiscountType), (Int64)jsonDict["discount_type"]);
            instance.Cost = (int)(System.Int64)jsonDict["cost"];
            instance.IsEnabled = (Boolean)jsonDict["is_enabled"];

            return instance;
        }

        /// <summary>
        /// Same shape as DeserializeFriendRecoverableExceptionResponse: only error_key is read, and
        /// it may be null.
        /// </summary>
        private static Structure.GachaDrawRecoverableExceptionResponse DeserializeGachaDrawRecoverableExceptionResponse(Dictionary<string, object> jsonDict)
        {
            var instance = new Structure.GachaDrawRecoverableExceptionResponse();

            instance.ErrorKey = (String)TryGetValue(jsonDict, "error_key");

            return instance;
        }

        /// <summary>
        /// Combines the drawn cards, the gacha after the draw (through DeserializeGacha) and the
        /// user model. Each part is optional and converted only when TryGetValue returns non-null.
        /// </summary>
        private static Structure.GachaDrawResponse DeserializeGachaDrawResponse(Dictionary<string, object> jsonDict)
        {
            var instance = new Structure.GachaDrawResponse();

            var Card_list = (List<object>)TryGetValue(jsonDict, "card_list");
            instance.CardList = Card_list != null ? Card_list.Select(m => m != null ? DeserializeGachaDrawResultCard((Dictionary<string, object>)m) : null).ToList() : null; // Dictionary<string, object>
            var Active_gacha = (Dictionary<string, object>)TryGetValue(jsonDict, "active_gacha");
            instance.ActiveGacha = Active_gacha != null ? DeserializeGacha(Active_gacha) : null; // Dictionary<string, object>
            var User_model = (Dictionary<string, object>)TryGetValue(jsonDict, "user_model");
            instance.UserModel = User_model != null ? DeserializeUserModel(User_model) : null; // Dictionary<string, object>

            return instance;
        }

        /// <summary>
        /// Both keys are required. A missing card_id or is_overflow throws instead of producing a
        /// partial card.
        /// </summary>
        private static Structure.GachaDrawResultCard DeserializeGachaDrawResultCard(Dictionary<string, object> jsonDict)
        {
            var instance = new Structure.GachaDrawResultCard();

            instance.CardId = (int)(System.Int64)jsonDict["card_id"];
            instance.IsOverflow = (Boolean)jsonDict["is_overflow"];

            return instance;
        }

        private static Structure.GachaGroup DeserializeGachaGroup(Dictionary<string, object> jsonDict)
        {
            var instance = new Structure.GachaGroup();

            instance.Id = (int)(System.Int64)jsonDict["id"];
            // start_at and end_at are required and unboxed straight to long. end_limit is optional
            // and becomes null when TryGetValue yields null.
            instance.StartAt = (long)jsonDict["start_at"];
            instance.EndAt = (long)jsonDict["end_at"];
            instance.EndLimit = (long?)TryGetValue(jsonDict, "end_limit");
            instance.DisplayPriority = (int)(System.Int64)jsonDict["display_priority"];
            var Gacha_pay = (Dictionary<string, object>)TryGetValue(jsonDict, "gacha_pay");
            instance.GachaPay = Gacha_pay != null ? DeserializeGachaPay(Gacha_pay) : null; // Dictionary<string, object>
            var Gacha_visual = (Dictionary<string, object>)TryGetValue(jsonDict, "gacha_visual");
            instance.GachaVisual = Gacha_visual != null ? DeserializeGachaVisual(Gacha_visual) : null; // Dictionary<string, object>
            var Gacha_list = (List<object>)TryGetValue(jsonDict, "gacha_list");
            // Each element passes through DeserializeGacha, so a gacha's nested limit, discount
            // and selectable idols are converted there rather than in this method.
            instance.GachaList = Gacha_list != null ? Gacha_list.Select(m => m != null ? DeserializeGacha((Dictionary<string, object>)m) : null).ToList() : null; // Dictionary<string, object>
            var Gacha_rarity_list = (List<object>)TryGetValue(jsonDict, "gacha_rarity_list");
            instance.GachaRarityList = Gacha_rarity_list != null ? Gacha_rarity_list.Select(m => m != null ? DeserializeGachaRarity((Dictionary<string, object>)m) : null).ToList() : null; // Dictionary<string, object>
            var Gacha_card_list = (List<object>)TryGetValue(jsonDict, "gacha_card_list");
            instance.GachaCardList = Gacha_card_list != null ? Gacha_card_list.Select(m => m != null ? DeserializeGachaCard((Dictionary<string, object>)m) : null).ToList() : null; // Dictionary<string, object>
            // Required flag. A missing key throws KeyNotFoundException only after all the lists
            // above have already been converted.
            instance.IsNewArrival = (Boolean)jsonDict["is_new_arrival"];

            return instance;
        }

    }
}
