/*
 * Turns request objects into string-keyed dictionaries with snake_case keys, and turns such
 * dictionaries back into objects through converters looked up by type. Serialize picks a per-type
 * converter from SerializeDict. Each converter here casts its argument, copies each property under
 * a fixed key, and leaves out null references and unset nullables. It casts enum-like values to
 * int and turns nested objects into nested dictionaries or lists. ToList and ToDict flatten
 * dictionaries into alternating key/value lists and rebuild them. The only state shared between
 * calls is the SerializeDict and DeserializeDict lookup tables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Penguin.DM.Dbapi;
using SelmeVel.Structure;

namespace SelmeVel
{
	public static partial class Serialization
	{
		/// <summary>
		/// A null request short-circuits to null before any lookup, so converters never see null.
		/// Otherwise SerializeDict is indexed by the type argument, not by req.GetType(). The
		/// caller's type therefore chooses the converter, and that converter's cast must fit req's
		/// runtime type.
		/// </summary>
		public static Dictionary<string, object> Serialize(Type type, object req)
		{
			if (req == null) { return null; }
			return SerializeDict[type](req);
		}

		/// <summary>
		/// Unlike Serialize there is no null guard: res is passed unchanged, even if null, to
		/// whatever converter DeserializeDict holds for the type.
		/// </summary>
		public static object Deserialize(Type type, Dictionary<string, object> res)
		{
			return DeserializeDict[type](res);
		}

		/// <summary>
		/// Returns null both when the key is missing and when it maps to null, so callers cannot
		/// tell those two cases apart. A null dict throws, because TryGetValue is an instance call.
		/// </summary>
		private static object TryGetValue(Dictionary<string, object> dict, string key)
		{
			object ret;
			return dict.TryGetValue(key, out ret) ? ret : null;
		}

		/// <summary>
		/// Flattens a dictionary into one list of alternating converted keys and values, in
		/// enumeration order. For example, {a:1, b:2} becomes [k(a), v(1), k(b), v(2)], which has
		/// four items. Null input gives null rather than an empty list, so a missing map stays
		/// missing.
		/// </summary>
		private static List<object> ToList<T1, T2>(Dictionary<T1, T2> dict, Func<T1, object> k, Func<T2, object> v)
		{
			if (dict == null) { return null; }
			var ret = new List<object>();
			// Each pair adds exactly two items, so key positions are always even and value
			// positions odd; ToDict depends on that layout.
			foreach (var pair in dict)
			{
				ret.Add(k(pair.Key));
				ret.Add(v(pair.Value));
			}
			return ret;
		}

		/// <summary>
		/// Reverses ToList by reading data[i] as a key and data[i+1] as its value, for even i. For
		/// example, [a, 1, b, 2] gives a-&gt;v(1) at i=0 and b-&gt;v(2) at i=2, then stops at i=4.
		/// Null input gives null.
		/// </summary>
		private static Dictionary<T1, T2> ToDict<T1, T2>(List<object> data, Func<object, T1> k, Func<object, T2> v)
		{
			if (data == null) { return null; }
			var ret = new Dictionary<T1, T2>();
			// An odd item count makes the last step read past the end of the list, and the List
			// indexer throws there, so input must come in complete pairs.
			for (int i = 0; i < data.Count; i += 2)
			{
				// Indexer assignment rather than Add, so a repeated key does not throw; the later
				// pair overwrites the earlier one.
				ret[k(data[i])] = v(data[i + 1]);
			}
			return ret;
		}

		/// <summary>
		/// Each converter builds a fresh dictionary and writes reference-typed properties only when
		/// non-null, so a missing key stands for null. Properties without a null check are always
		/// written, even when they hold their default value.
		/// </summary>
		private static Dictionary<string, object> SerializeActiveGameRequest(object obj)
		{
			var ret = new Dictionary<string, object>();
			var req = (ActiveGameRequest)obj;
			// A null ActiveCode gives an empty dictionary, not one holding an "active_code" entry
			// set to null.
			if (req.ActiveCode != null) { ret["active_code"] = req.ActiveCode; }
			return ret;
		}

		private static Dictionary<string, object> SerializeApplePurchaseRequest(object obj)
		{
			var ret = new Dictionary<string, object>();
			var req = (ApplePurchaseRequest)obj;
			if (req.Receipt != null) { ret["receipt"] = req.Receipt; }
			if (req.TransactionId != null) { ret["transaction_id"] = req.TransactionId; }
			if (req.Price != null) { ret["price"] = req.Price; }
			if (req.FormattedPrice != null) { ret["formatted_price"] = req.FormattedPrice; }
			return ret;
		}

		private static Dictionary<string, object> SerializeApplyFriendRequest(object obj)
		{
			var ret = new Dictionary<string, object>();
			var req = (ApplyFriendRequest)obj;
			// Written with no null check, so user_id is always present. The same holds for the
			// other user_id converters below.
			ret["user_id"] = req.UserId;
			return ret;
		}

		private static Dictionary<string, object> SerializeApproveFriendRequest(object obj)
		{
			var ret = new Dictionary<string, object>();
			var req = (ApproveFriendRequest)obj;
			ret["user_id"] = req.UserId;
			return ret;
		}

		private static Dictionary<string, object> SerializeCancelFriendApplyRequest(object obj)
		{
			var ret = new Dictionary<string, object>();
			var req = (CancelFriendApplyRequest)obj;
			ret["user_id"] = req.UserId;
			return ret;
		}

		private static Dictionary<string, object> SerializeCardExpItem(object obj)
		{
			var ret = new Dictionary<string, object>();
			var req = (CardExpItem)obj;
			// Both fields are always present; this converter is also reused for each element of
			// consumed_card_exp_items.
			ret["id"] = req.Id;
			ret["amount"] = req.Amount;
			return ret;
		}

		private static Dictionary<string, object> SerializeCardGradeupCardRequest(object obj)
		{
			var ret = new Dictionary<string, object>();
			var req = (CardGradeupCardRequest)obj;
			ret["base_user_card_id"] = req.BaseUserCardId;
			// The id collection goes in as it is, not converted element by element, unlike the exp
			// items below.
			if (req.ConsumedUserCardIds != null) { ret["consumed_user_card_ids"] = req.ConsumedUserCardIds; }
			return ret;
		}

		private static Dictionary<string, object> SerializeCardLevelUpCardRequest(object obj)
		{
			var ret = new Dictionary<string, object>();
			var req = (CardLevelUpCardRequest)obj;
			ret["base_user_card_id"] = req.BaseUserCardId;
			if (req.ConsumedUserCardIds != null) { ret["consumed_user_card_ids"] = req.ConsumedUserCardIds; }
			// Each element becomes its own nested dictionary through SerializeCardExpItem, and
			// null elements stay null. The output list therefore has the same length and order as
			// the input: [item, null] becomes [{id, amount}, null].
			if (req.ConsumedCardExpItems != null) { ret["consumed_card_exp_items"] = req.ConsumedCardExpItems.Select((m) => m != null ? Serialization.SerializeCardExpItem(m) : null).ToList(); }
			return ret;
		}

		private static Dictionary<string, object> SerializeCardSetCardImageStepRequest(object obj)
		{
			var ret = new Dictionary<string, object>();
			var req = (CardSetCardImageStepRequest)obj;
			ret["user_card_id"] = req.UserCardId;
			// The cast to int stores a plain number instead of the property's own type, so
			// receivers see only the numeric value.
			ret["step"] = (int)req.Step;
			return ret;
		}

		private static Dictionary<string, object> SerializeCardSetLockStatusRequest(object obj)
		{
			var ret = new Dictionary<string, object>();
			var req = (CardSetLockStatusRequest)obj;
			ret["user_card_id"] = req.UserCardId;
			ret["locked"] = req.Locked;
			return ret;
		}

		private static Dictionary<string, object> SerializeChangeFavoriteIdolRequest(object obj)
		{
			var ret = new Dictionary<string, object>();
			var req = (ChangeFavoriteIdolRequest)obj;
			ret["idol_id"] = req.IdolId;
			return ret;
		}

		private static Dictionary<string, object> SerializeCheckUserIsExistRequest(object obj)
		{
			var ret = new Dictionary<string, object>();
			var req = (CheckUserIsExistRequest)obj;
			if (req.AccountName != null) { ret["account_name"] = req.AccountName; }
			return ret;
		}

		private static Dictionary<string, object> SerializeCollectUserSetupRequest(object obj)
		{
			var ret = new Dictionary<string, object>();
			var req = (CollectUserSetupRequest)obj;
			if (req.DeviceId != null) { ret["device_id"] = req.DeviceId; }
			if (req.OperatingSystem != null) { ret["operating_system"] = req.OperatingSystem; }
			if (req.DeviceModel != null) { ret["device_model"] = req.DeviceModel; }
			return ret;
		}

		private static Dictionary<string, object> SerializeDebugBillingRequest(object obj)
		{
			var ret = new Dictionary<string, object>();
			var req = (DebugBillingRequest)obj;
			// Same int cast as for step; platform is always written, while the product id below
			// has no null check.
			ret["platform"] = (int)req.Platform;
			ret["platform_product_master_id"] = req.PlatformProductMasterId;
			return ret;
		}

		private static Dictionary<string, object> SerializeEntryLiveEventMarathonRequest(object obj)
		{
			var ret = new Dictionary<string, object>();
			var req = (EntryLiveEventMarathonRequest)obj;
			ret["event_marathon_id"] = req.EventMarathonId;
			ret["difficulty"] = (int)req.Difficulty;
			return ret;
		}

		private static Dictionary<string, object> SerializeExchangeCardToMedalRequest(object obj)
		{
			var ret = new Dictionary<string, object>();
			var req = (ExchangeCardToMedalRequest)obj;
			if (req.UserCardIds != null) { ret["user_card_ids"] = req.UserCardIds; }
			return ret;
		}

		private static Dictionary<string, object> SerializeFetchCardConsumedHistoriesRequest(object obj)
		{
			var ret = new Dictionary<string, object>();
			var req = (FetchCardConsumedHistoriesRequest)obj;
			ret["page"] = req.Page;
			return ret;
		}

		private static Dictionary<string, object> SerializeFetchFriendshipRequest(object obj)
		{
			var ret = new Dictionary<string, object>();
			var req = (FetchFriendshipRequest)obj;
			ret["idol_id"] = req.IdolId;
			return ret;
		}

		private static Dictionary<string, object> SerializeFetchGachaHistoriesRequest(object obj)
		{
			var ret = new Dictionary<string, object>();
			var req = (FetchGachaHistoriesRequest)obj;
			ret["page"] = req.Page;
			return ret;
		}

		private static Dictionary<string, object> SerializeFetchHistoriesRequest(object obj)
		{
			var ret = new Dictionary<string, object>();
			var req = (FetchHistoriesRequest)obj;
			ret["page"] = req.Page;
			// Both keys are always present; history_type is stored as its int value.
			ret["history_type"] = (int)req.HistoryType;
			return ret;
		}

		private static Dictionary<string, object> SerializeFetchHomeInfoRequest(object obj)
		{
			var ret = new Dictionary<string, object>();
			var req = (FetchHomeInfoRequest)obj;
			ret["platform"] = (int)req.Platform;
			// Only device_token is optional, so a missing token still sends platform and
			// push_type.
			if (req.DeviceToken != null) { ret["device_token"] = req.DeviceToken; }
			ret["push_type"] = (int)req.PushType;
			return ret;
		}

		private static Dictionary<string, object> SerializeFetchLiveEventMarathonRankingRequest(object obj)
		{
			var ret = new Dictionary<string, object>();
			var req = (FetchLiveEventMarathonRankingRequest)obj;
			ret["event_marathon_id"] = req.EventMarathonId;
			return ret;
		}

		private static Dictionary<string, object> SerializeFetchLiveEventMarathonRequest(object obj)
		{
			var ret = new Dictionary<string, object>();
			var req = (FetchLiveEventMarathonRequest)obj;
			ret["event_marathon_id"] = req.EventMarathonId;
			return ret;
		}

		private static Dictionary<string, object> SerializeFetchLiveRankingRequest(object obj)
		{
			var ret = new Dictionary<string, object>();
			var req = (FetchLiveRankingRequest)obj;
			ret["live_difficulty_id"] = req.LiveDifficultyId;
			return ret;
		}

		private static Dictionary<string, object> SerializeFetchMedalShopProductListRequest(object obj)
		{
			var ret = new Dictionary<string, object>();
			var req = (FetchMedalShopProductListRequest)obj;
			ret["category"] = (int)req.Category;
			return ret;
		}

		private static Dictionary<string, object> SerializeFetchNoticeListInfoRequest(object obj)
		{
			var ret = new Dictionary<string, object>();
			var req = (FetchNoticeListInfoRequest)obj;
			ret["category"] = (int)req.Category;
			ret["page"] = req.Page;
			ret["platform"] = (int)req.Platform;
			// Nullable timestamps are written as their underlying value only when set. An unset
			// one leaves the key out instead of storing null.
			if (req.FetchedAt.HasValue) { ret["fetched_at"] = req.FetchedAt.Value; }
			if (req.PreFetchedAt.HasValue) { ret["pre_fetched_at"] = req.PreFetchedAt.Value; }
			return ret;
		}

		private static Dictionary<string, object> SerializeFetchNoticeRequest(object obj)
		{
			var ret = new Dictionary<string, object>();
			var req = (FetchNoticeRequest)obj;
			ret["notice_id"] = req.NoticeId;
			return ret;
		}

		private static Dictionary<string, object> SerializeFetchShopProductListRequest(object obj)
		{
			var ret = new Dictionary<string, object>();
			var req = (FetchShopProductListRequest)obj;
			ret["platform"] = (int)req.Platform;
			ret["category"] = (int)req.Category;
			return ret;
		}

		private static Dictionary<string, object> SerializeFinishLiveRequest(object obj)
		{
			var ret = new Dictionary<string, object>();
			var req = (FinishLiveRequest)obj;
			ret["live_status"] = (int)req.LiveStatus;
			ret["transaction_id"] = req.TransactionId;
			// The nested result is converted by calling SerializeLiveResult directly, not through
			// the Serialize lookup, and lands as a nested dictionary under live_result. A null
			// result omits the key.
			if (req.LiveResult != null) { ret["live_result"] = Serialization.SerializeLiveResult(req.LiveResult); }
			return ret;
		}

		private static Dictionary<string, object> SerializeGachaDrawRequest(object obj)
		{
			var ret = new Dictionary<string, object>();
			var req = (GachaDrawRequest)obj;
			ret["gacha_id"] = req.GachaId;
			// The group id collection goes in as it is, and select_idol_id appears only when the
			// nullable has a value.
			if (req.GachaGroupIds != null) { ret["gacha_group_ids"] = req.GachaGroupIds; }
			if (req.SelectIdolId.HasValue) { ret["select_idol_id"] = req.SelectIdolId.Value; }
			return ret;
		}

		private static Dictionary<string, object> SerializeGetGameServiceDataRequest(object obj)
		{
			var ret = new Dictionary<string, object>();
			var req = (GetGameServiceDataRequest)obj;
			if (req.Mask != null) { ret["mask"] = req.Mask; }
			if (req.EncryptedPlatformToken != null) { ret["encrypted_platform_token"] = req.EncryptedPlatformToken; }
			return ret;
		}

		private static Dictionary<string, object> SerializeGetHelpDetailRequest(object obj)
		{
			var ret = new Dictionary<string, object>();
			var req = (GetHelpDetailRequest)obj;
			ret["help_category"] = (int)req.HelpCategory;
			return ret;
		}

		private static Dictionary<string, object> SerializeGetRennotoIdDataRequest(object obj)
		{
			var ret = new Dictionary<string, object>();
			var req = (GetRennotoIdDataRequest)obj;
			if (req.EncryptedRennotoIdAuthCode != null) { ret["encrypted_rennoto_id_auth_code"] = req.EncryptedRennotoIdAuthCode; }
			if (req.Mask != null) { ret["mask"] = req.Mask; }
			return ret;
		}

		private static Dictionary<string, object> SerializeGetPackUrlRequest(object obj)
		{
			var ret = new Dictionary<string, object>();
			var req = (GetPackUrlRequest)obj;
			if (req.PackNames != null) { ret["pack_names"] = req.PackNames; }
			return ret;
		}

		private static Dictionary<string, object> SerializeGetPayOrderRequest(object obj)
		{
			var ret = new Dictionary<string, object>();
			var req = (GetPayOrderRequest)obj;
			if (req.ProductId != null) { ret["product_id"] = req.ProductId; }
			// pay_type is always sent as an int, even when product_id is null and left out.
			ret["pay_type"] = (int)req.PayType;
			return ret;
		}

		private static Dictionary<string, object> SerializeGetTwitterDataRequest(object obj)
		{
			var ret = new Dictionary<string, object>();
			var req = (GetTwitterDataRequest)obj;
			if (req.EncryptedTwitterId != null) { ret["encrypted_twitter_id"] = req.EncryptedTwitterId; }
			if (req.EncryptedTwitterAuthToken != null) { ret["encrypted_twitter_auth_token"] = req.EncryptedTwitterAuthToken; }
			if (req.EncryptedTwitterSecretToken != null) { ret["encrypted_twitter_secret_token"] = req.EncryptedTwitterSecretToken; }
			if (req.Mask != null) { ret["mask"] = req.Mask; }
			return ret;
		}

		private static Dictionary<string, object> SerializeGetVerifyCodeRequest(object obj)
		{
			var ret = new Dictionary<string, object>();
			var req = (GetVerifyCodeRequest)obj;
			if (req.MobileNumber != null) { ret["mobile_number"] = req.MobileNumber; }
			ret["method"] = (int)req.Method;
			return ret;
		}

		private static Dictionary<string, object> SerializeGetVirtualMoneyHistoryRequest(object obj)
		{
			var ret = new Dictionary<string, object>();
			var req = (GetVirtualMoneyHistoryRequest)obj;
			ret["item_type"] = (int)req.ItemType;
			// item_id is optional: the key is present only when the nullable holds a value, while
			// item_type is always sent.
			if (req.ItemId.HasValue) { ret["item_id"] = req.ItemId.Value; }
			return ret;
		}

		private static Dictionary<string, object> SerializeGooglePurchaseRequest(object obj)
		{
			var ret = new Dictionary<string, object>();
			var req = (GooglePurchaseRequest)obj;
			if (req.SignedData != null) { ret["signed_data"] = req.SignedData; }
			if (req.Signature != null) { ret["signature"] = req.Signature; }
			if (req.Price != null) { ret["price"] = req.Price; }
			if (req.FormattedPrice != null) { ret["formatted_price"] = req.FormattedPrice; }
			return ret;
		}

		/// <summary>
		/// Never reads or casts obj and always returns an empty dictionary, so the request carries
		/// no fields.
		/// </summary>
		private static Dictionary<string, object> SerializeKeepAliveRequest(object obj)
		{
			var ret = new Dictionary<string, object>();
			return ret;
		}

		private static Dictionary<string, object> SerializeLinkGameServiceRequest(object obj)
		{
			var ret = new Dictionary<string, object>();
			var req = (LinkGameServiceRequest)obj;
			if (req.EncryptedPlatformToken != null) { ret["encrypted_platform_token"] = req.EncryptedPlatformToken; }
			return ret;
		}

		private static Dictionary<string, object> SerializeLinkRennotoIdRequest(object obj)
		{
			var ret = new Dictionary<string, object>();
			var req = (LinkRennotoIdRequest)obj;
			if (req.EncryptedRennotoIdAuthCode != null) { ret["encrypted_rennoto_id_auth_code"] = req.EncryptedRennotoIdAuthCode; }
			return ret;
		}

		private static Dictionary<string, object> SerializeLinkThirdPlatformRequest(object obj)
		{
			var ret = new Dictionary<string, object>();
			var req = (LinkThirdPlatformRequest)obj;
			ret["third_platform_type"] = (int)req.ThirdPlatformType;
			// The type is always sent as an int; the user id and token appear only when non-null.
			if (req.ThirdPlatformUserid != null) { ret["third_platform_userid"] = req.ThirdPlatformUserid; }
			if (req.ThirdPlatformToken != null) { ret["third_platform_token"] = req.ThirdPlatformToken; }
			return ret;
		}

		private static Dictionary<string, object> SerializeLinkTwitterRequest(object obj)
		{
			var ret = new Dictionary<string, object>();
			var req = (LinkTwitterRequest)obj;
			if (req.EncryptedTwitterId != null) { ret["encrypted_twitter_id"] = req.EncryptedTwitterId; }
			if (req.EncryptedTwitterAuthToken != null) { ret["encrypted_twitter_auth_token"] = req.EncryptedTwitterAuthToken; }
			if (req.EncryptedTwitterSecretToken != null) { ret["encrypted_twitter_secret_token"] = req.EncryptedTwitterSecretToken; }
			return ret;
		}

		private static Dictionary<string, object> SerializeLiveResult(object obj)
		{
			var ret = new Dictionary<string, object>();
			var req = (LiveResult)obj;
			// score, combo and hp are copied as they are, and rank is cast to int; all four keys
			// are always present.
			ret["score"] = req.Score;
			ret["rank"] = (int)req.Rank;
			ret["combo"] = req.Combo;
			ret["hp"] = req.Hp;
			// The tap map is flattened through ToList, with each key cast to int and boxed and
			// each value boxed. A two-entry map becomes [key0 as int, value0, key1 as int,
			// value1], which ToDict can rebuild pair by pair.
			if (req.TapResult != null) { ret["tap_result"] = ToList(req.TapResult, (k) => (object)(int)k, (v) => (object)v); }
			return ret;
		}

		private static Dictionary<string, object> SerializeLoginKcAccountRequest(object obj)
		{
			var ret = new Dictionary<string, object>();
			var req = (LoginKcAccountRequest)obj;
			if (req.UserName != null) { ret["user_name"] = req.UserName; }
			if (req.Password != null) { ret["password"] = req.Password; }
			if (req.OsName != null) { ret["os_name"] = req.OsName; }
			if (req.OsVersion != null) { ret["os_version"] = req.OsVersion; }
			return ret;
		}

		private static Dictionary<string, object> SerializeLoginRequest(object obj)
		{
			var ret = new Dictionary<string, object>();
			var req = (LoginRequest)obj;
			ret["user_id"] = req.UserId;
			// user_id and auth_count are always written; only mask is optional.
			ret["auth_count"] = req.AuthCount;
			if (req.Mask != null) { ret["mask"] = req.Mask; }
			return ret;
		}

		private static Dictionary<string, object> SerializePrePurchaseRequest(object obj)
		{
			var ret = new Dictionary<string, object>();
			var req = (PrePurchaseRequest)obj;
			if (req.PlatformProductId != null) { ret["platform_product_id"] = req.PlatformProductId; }
			return ret;
		}

		private static Dictionary<string, object> SerializePurchaseByMedalRequest(object obj)
		{
			var ret = new Dictionary<string, object>();
			var req = (PurchaseByMedalRequest)obj;
			ret["id"] = req.Id;
			return ret;
		}

		private static Dictionary<string, object> SerializePurchaseBySnsCoinRequest(object obj)
		{
			var ret = new Dictionary<string, object>();
			var req = (PurchaseBySnsCoinRequest)obj;
			ret["id"] = req.Id;
			return ret;
		}

		private static Dictionary<string, object> SerializeReadTermsOfUseRequest(object obj)
		{
			var ret = new Dictionary<string, object>();
			var req = (ReadTermsOfUseRequest)obj;
			// Written with no null check, so the key is present whatever the property holds.
			ret["terms_of_use_version"] = req.TermsOfUseVersion;
			return ret;
		}

		private static Dictionary<string, object> SerializeReceivePresentRequest(object obj)
		{
			var ret = new Dictionary<string, object>();
			var req = (ReceivePresentRequest)obj;
			// The ids collection is stored as it is; a null collection leaves out the "ids" key
			// entirely.
			if (req.Ids != null) { ret["ids"] = req.Ids; }
			return ret;
		}

		private static Dictionary<string, object> SerializeRecoverLiveRequest(object obj)
		{
			var ret = new Dictionary<string, object>();
			var req = (RecoverLiveRequest)obj;
			// transaction_id is always written; FinishLiveRequest writes the same key the same
			// way.
			ret["transaction_id"] = req.TransactionId;
			return ret;
		}

		private static Dictionary<string, object> SerializeRedeemCodeExchangeRequest(object obj)
		{
			var ret = new Dictionary<string, object>();
			var req = (RedeemCodeExchangeRequest)obj;
			if (req.RedeemCode != null) { ret["redeem_code"] = req.RedeemCode; }
			return ret;
		}

		private static Dictionary<string, object> SerializeRefuseFriendApprovalRequest(object obj)
		{
			var ret = new Dictionary<string, object>();
			var req = (RefuseFriendApprovalRequest)obj;
			ret["user_id"] = req.UserId;
			return ret;
		}

		private static Dictionary<string, object> SerializeRegisterKcAccountRequest(object obj)
		{
			var ret = new Dictionary<string, object>();
			var req = (RegisterKcAccountRequest)obj;
			if (req.UserName != null) { ret["user_name"] = req.UserName; }
			if (req.Password != null) { ret["password"] = req.Password; }
			// register_type is always sent as an int. user_name, password and verify_code each
			// appear only when non-null.
			ret["register_type"] = (int)req.RegisterType;
			if (req.VerifyCode != null) { ret["verify_code"] = req.VerifyCode; }
			return ret;
		}

		private static Dictionary<string, object> SerializeRemoveFriendRequest(object obj)
		{
			var ret = new Dictionary<string, object>();
			var req = (RemoveFriendRequest)obj;
			// Same single-key layout as the other friend converters: user_id, always written.
			ret["user_id"] = req.UserId;
			return ret;
		}
	}
}
