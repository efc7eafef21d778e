/*
 * Turns request objects into string-keyed dictionaries and builds response objects back from such
 * dictionaries. Each Serialize method casts its object argument to one request type and copies its
 * members under snake_case keys. Members tested with HasValue or compared with null are left out
 * when empty, and members passed through an (int) cast are stored as plain integers. Each
 * Deserialize method reads required keys through the dictionary indexer and optional ones through
 * the shared TryGetValue helper, and it expects integers to arrive boxed as long. Nested
 * dictionaries and lists are handed on to other Deserialize methods of this partial class, so one
 * call may walk a whole tree of dictionaries. The methods keep no shared state, and every call
 * builds a new dictionary or object.
 */
using System;
using System.Linq;

namespace SelmeVel
{
    public static partial class Serialization
    {
        /// <summary>
        /// Only the members that are not null get a key. A request with AccountName set and
        /// Password and VerifyCode both null yields a one-entry dictionary holding account_name.
        /// The obj argument must be a ResetPasswordRequest; any other type makes the cast throw
        /// InvalidCastException.
        /// </summary>
        private static System.Collections.Generic.Dictionary<string, object> SerializeResetPasswordRequest(object obj) {
            // A new dictionary is made on every call, so adding or removing keys in one result
            // never touches another.
            var jsonDict = new System.Collections.Generic.Dictionary<string, object>();
            var serializedRequest = (SelmeVel.Structure.ResetPasswordRequest)obj;
            if (serializedRequest.AccountName != null) jsonDict["account_name"] = serializedRequest.AccountName;
            if (serializedRequest.Password != null) jsonDict["password"] = serializedRequest.Password;
            if (serializedRequest.VerifyCode != null) jsonDict["verify_code"] = serializedRequest.VerifyCode;
            return jsonDict;
        }
        /// <summary>
        /// event_marathon_id is written with no test, so the key is present whatever the member
        /// holds, including its default.
        /// </summary>
        private static System.Collections.Generic.Dictionary<string, object> SerializeRetireLiveEventMarathonRequest(object obj) {
            var jsonDict = new System.Collections.Generic.Dictionary<string, object>();
            var serializedRequest = (SelmeVel.Structure.RetireLiveEventMarathonRequest)obj;
            jsonDict["event_marathon_id"] = serializedRequest.EventMarathonId;
            return jsonDict;
        }
        /// <summary>
        /// deck_id and card_index_id are always written, but the two nullable ids appear only when
        /// HasValue is true. For example, DeckId 5, CardIndexId 2, UserCardId 77 and no
        /// SwapCardIndexId give deck_id 5, card_index_id 2 and user_card_id 77.
        /// </summary>
        private static System.Collections.Generic.Dictionary<string, object> SerializeSaveDeckCardRequest(object obj) {
            var jsonDict = new System.Collections.Generic.Dictionary<string, object>();
            var serializedRequest = (SelmeVel.Structure.SaveDeckCardRequest)obj;
            jsonDict["deck_id"] = serializedRequest.DeckId;
            jsonDict["card_index_id"] = serializedRequest.CardIndexId;
            // When a nullable that holds a value is stored in an object slot, the underlying value
            // is boxed rather than the Nullable wrapper, so the entry holds a plain number.
            if (serializedRequest.UserCardId.HasValue) jsonDict["user_card_id"] = serializedRequest.UserCardId;
            if (serializedRequest.SwapCardIndexId.HasValue) jsonDict["swap_card_index_id"] = serializedRequest.SwapCardIndexId;
            return jsonDict;
        }
        private static System.Collections.Generic.Dictionary<string, object> SerializeSaveDeckNameRequest(object obj) {
            var jsonDict = new System.Collections.Generic.Dictionary<string, object>();
            var serializedRequest = (SelmeVel.Structure.SaveDeckNameRequest)obj;
            jsonDict["deck_id"] = serializedRequest.DeckId;
            if (serializedRequest.Name != null) jsonDict["name"] = serializedRequest.Name;
            return jsonDict;
        }
        /// <summary>
        /// The result always has exactly one entry, deck_id.
        /// </summary>
        private static System.Collections.Generic.Dictionary<string, object> SerializeSaveMainDeckRequest(object obj) {
            var jsonDict = new System.Collections.Generic.Dictionary<string, object>();
            var serializedRequest = (SelmeVel.Structure.SaveMainDeckRequest)obj;
            jsonDict["deck_id"] = serializedRequest.DeckId;
            return jsonDict;
        }
        private static System.Collections.Generic.Dictionary<string, object> SerializeSavePurchaseOperationRequest(object obj) {
            var jsonDict = new System.Collections.Generic.Dictionary<string, object>();
            var serializedRequest = (SelmeVel.Structure.SavePurchaseOperationRequest)obj;
            jsonDict["id"] = serializedRequest.Id;
            // The (int) cast stores Status as a plain integer, so the value under this key does
            // not depend on the member's declared type.
            jsonDict["status"] = (int)serializedRequest.Status;
            return jsonDict;
        }
        private static System.Collections.Generic.Dictionary<string, object> SerializeSaveRecommendDeckCardRequest(object obj) {
            var jsonDict = new System.Collections.Generic.Dictionary<string, object>();
            var serializedRequest = (SelmeVel.Structure.SaveRecommendDeckCardRequest)obj;
            jsonDict["deck_id"] = serializedRequest.DeckId;
            // Only null leaves user_card_ids out. An empty but non-null collection still produces
            // the key.
            if (serializedRequest.UserCardIds != null) jsonDict["user_card_ids"] = serializedRequest.UserCardIds;
            return jsonDict;
        }
        private static System.Collections.Generic.Dictionary<string, object> SerializeSaveUserBirthRequest(object obj) {
            var jsonDict = new System.Collections.Generic.Dictionary<string, object>();
            var serializedRequest = (SelmeVel.Structure.SaveUserBirthRequest)obj;
            // Year and Month are optional one by one. A request with only Year set yields just the
            // year key, and one with neither set yields an empty dictionary.
            if (serializedRequest.Year != null) jsonDict["year"] = serializedRequest.Year;
            if (serializedRequest.Month != null) jsonDict["month"] = serializedRequest.Month;
            return jsonDict;
        }
        private static System.Collections.Generic.Dictionary<string, object> SerializeSelectedBackgroundImageRequest(object obj) {
            var jsonDict = new System.Collections.Generic.Dictionary<string, object>();
            var serializedRequest = (SelmeVel.Structure.SelectedBackgroundImageRequest)obj;
            jsonDict["idol_id"] = serializedRequest.IdolId;
            jsonDict["background_image_id"] = serializedRequest.BackgroundImageId;
            return jsonDict;
        }
        private static System.Collections.Generic.Dictionary<string, object> SerializeSelectedCardRequest(object obj) {
            var jsonDict = new System.Collections.Generic.Dictionary<string, object>();
            var serializedRequest = (SelmeVel.Structure.SelectedCardRequest)obj;
            jsonDict["idol_id"] = serializedRequest.IdolId;
            jsonDict["card_id"] = serializedRequest.CardId;
            return jsonDict;
        }
        private static System.Collections.Generic.Dictionary<string, object> SerializeSendAppReviewRequest(object obj) {
            var jsonDict = new System.Collections.Generic.Dictionary<string, object>();
            var serializedRequest = (SelmeVel.Structure.SendAppReviewRequest)obj;
            jsonDict["is_reviewed"] = serializedRequest.IsReviewed;
            // is_reviewed is always sent. platform goes through an (int) cast so that it is
            // written as an integer.
            jsonDict["platform"] = (int)serializedRequest.Platform;
            return jsonDict;
        }
        private static System.Collections.Generic.Dictionary<string, object> SerializeSendLoveRequest(object obj) {
            var jsonDict = new System.Collections.Generic.Dictionary<string, object>();
            var serializedRequest = (SelmeVel.Structure.SendLoveRequest)obj;
            // Both tap counts are written even when they are zero, so the receiver always finds
            // both keys.
            jsonDict["tap_love_horizontal_count"] = serializedRequest.TapLoveHorizontalCount;
            jsonDict["tap_love_vertical_count"] = serializedRequest.TapLoveVerticalCount;
            return jsonDict;
        }
        private static System.Collections.Generic.Dictionary<string, object> SerializeSetBirthdayRequest(object obj) {
            var jsonDict = new System.Collections.Generic.Dictionary<string, object>();
            var serializedRequest = (SelmeVel.Structure.SetBirthdayRequest)obj;
            jsonDict["month"] = serializedRequest.Month;
            jsonDict["day"] = serializedRequest.Day;
            return jsonDict;
        }
        private static System.Collections.Generic.Dictionary<string, object> SerializeSetInitialFavoriteIdolRequest(object obj) {
            var jsonDict = new System.Collections.Generic.Dictionary<string, object>();
            var serializedRequest = (SelmeVel.Structure.SetInitialFavoriteIdolRequest)obj;
            jsonDict["idol_id"] = serializedRequest.IdolId;
            return jsonDict;
        }
        private static System.Collections.Generic.Dictionary<string, object> SerializeSetProfileRequest(object obj) {
            var jsonDict = new System.Collections.Generic.Dictionary<string, object>();
            var serializedRequest = (SelmeVel.Structure.SetProfileRequest)obj;
            // Name and Message are separate optional members. An empty string is not null, so it
            // is still sent.
            if (serializedRequest.Name != null) jsonDict["name"] = serializedRequest.Name;
            if (serializedRequest.Message != null) jsonDict["message"] = serializedRequest.Message;
            return jsonDict;
        }
        private static System.Collections.Generic.Dictionary<string, object> SerializeSoundManLiveRequest(object obj) {
            var jsonDict = new System.Collections.Generic.Dictionary<string, object>();
            var serializedRequest = (SelmeVel.Structure.SoundManLiveRequest)obj;
            jsonDict["live_difficulty_id"] = serializedRequest.LiveDifficultyId;
            return jsonDict;
        }
        /// <summary>
        /// The permanent variant below writes these same eight keys under the same rules, and the
        /// marathon variant adds event_marathon_id. Renaming a key here means editing all three
        /// methods to keep them in step.
        /// </summary>
        private static System.Collections.Generic.Dictionary<string, object> SerializeStartLiveCampaignRequest(object obj) {
            var jsonDict = new System.Collections.Generic.Dictionary<string, object>();
            var serializedRequest = (SelmeVel.Structure.StartLiveCampaignRequest)obj;
            jsonDict["live_id"] = serializedRequest.LiveId;
            // live_difficulty is narrowed to int before it is stored. consume_live_point and
            // is_auto are written on every call without any test.
            jsonDict["live_difficulty"] = (int)serializedRequest.LiveDifficulty;
            jsonDict["consume_live_point"] = serializedRequest.ConsumeLivePoint;
            // The optional members use two kinds of test: the id members check HasValue and the
            // card id collection is compared with null. Each absent member simply leaves out its
            // key. With none of the four set, only live_id, live_difficulty, consume_live_point
            // and is_auto remain.
            if (serializedRequest.SelectedUserDeckId.HasValue) jsonDict["selected_user_deck_id"] = serializedRequest.SelectedUserDeckId;
            if (serializedRequest.RecommandCardIds != null) jsonDict["recommand_card_ids"] = serializedRequest.RecommandCardIds;
            if (serializedRequest.SupporterUserId.HasValue) jsonDict["supporter_user_id"] = serializedRequest.SupporterUserId;
            if (serializedRequest.SupporterLeaderSkillId.HasValue) jsonDict["supporter_leader_skill_id"] = serializedRequest.SupporterLeaderSkillId;
            jsonDict["is_auto"] = serializedRequest.IsAuto;
            return jsonDict;
        }
        /// <summary>
        /// This matches the campaign variant except for the trailing event_marathon_id, which is
        /// always written.
        /// </summary>
        private static System.Collections.Generic.Dictionary<string, object> SerializeStartLiveEventMarathonRequest(object obj) {
            var jsonDict = new System.Collections.Generic.Dictionary<string, object>();
            var serializedRequest = (SelmeVel.Structure.StartLiveEventMarathonRequest)obj;
            jsonDict["live_id"] = serializedRequest.LiveId;
            jsonDict["live_difficulty"] = (int)serializedRequest.LiveDifficulty;
            jsonDict["consume_live_point"] = serializedRequest.ConsumeLivePoint;
            if (serializedRequest.SelectedUserDeckId.HasValue) jsonDict["selected_user_deck_id"] = serializedRequest.SelectedUserDeckId;
            if (serializedRequest.RecommandCardIds != null) jsonDict["recommand_card_ids"] = serializedRequest.RecommandCardIds;
            if (serializedRequest.SupporterUserId.HasValue) jsonDict["supporter_user_id"] = serializedRequest.SupporterUserId;
            if (serializedRequest.SupporterLeaderSkillId.HasValue) jsonDict["supporter_leader_skill_id"] = serializedRequest.SupporterLeaderSkillId;
            jsonDict["is_auto"] = serializedRequest.IsAuto;
            jsonDict["event_marathon_id"] = serializedRequest.EventMarathonId;
            return jsonDict;
        }
        /// <summary>
        /// This writes exactly the keys of the campaign variant, under the same null and HasValue
        /// rules.
        /// </summary>
        private static System.Collections.Generic.Dictionary<string, object> SerializeStartLivePermanentRequest(object obj) {
            var jsonDict = new System.Collections.Generic.Dictionary<string, object>();
            var serializedRequest = (SelmeVel.Structure.StartLivePermanentRequest)obj;
            jsonDict["live_id"] = serializedRequest.LiveId;
            jsonDict["live_difficulty"] = (int)serializedRequest.LiveDifficulty;
            jsonDict["consume_live_point"] = serializedRequest.ConsumeLivePoint;
            if (serializedRequest.SelectedUserDeckId.HasValue) jsonDict["selected_user_deck_id"] = serializedRequest.SelectedUserDeckId;
            if (serializedRequest.RecommandCardIds != null) jsonDict["recommand_card_ids"] = serializedRequest.RecommandCardIds;
            if (serializedRequest.SupporterUserId.HasValue) jsonDict["supporter_user_id"] = serializedRequest.SupporterUserId;
            if (serializedRequest.SupporterLeaderSkillId.HasValue) jsonDict["supporter_leader_skill_id"] = serializedRequest.SupporterLeaderSkillId;
            jsonDict["is_auto"] = serializedRequest.IsAuto;
            return jsonDict;
        }
        private static System.Collections.Generic.Dictionary<string, object> SerializeStartupRequest(object obj) {
            var jsonDict = new System.Collections.Generic.Dictionary<string, object>();
            var serializedRequest = (SelmeVel.Structure.StartupRequest)obj;
            // Both members are optional, so when both are null the result is an empty dictionary.
            if (serializedRequest.Mask != null) jsonDict["mask"] = serializedRequest.Mask;
            if (serializedRequest.ResemaraDetectionIdentifier != null) jsonDict["resemara_detection_identifier"] = serializedRequest.ResemaraDetectionIdentifier;
            return jsonDict;
        }
        private static System.Collections.Generic.Dictionary<string, object> SerializeStopLiveRequest(object obj) {
            var jsonDict = new System.Collections.Generic.Dictionary<string, object>();
            var serializedRequest = (SelmeVel.Structure.StopLiveRequest)obj;
            // live_status is stored through an (int) cast, while transaction_id is written
            // unchanged.
            jsonDict["live_status"] = (int)serializedRequest.LiveStatus;
            jsonDict["transaction_id"] = serializedRequest.TransactionId;
            return jsonDict;
        }
        private static System.Collections.Generic.Dictionary<string, object> SerializeStoryReadEventMarathonRequest(object obj) {
            var jsonDict = new System.Collections.Generic.Dictionary<string, object>();
            var serializedRequest = (SelmeVel.Structure.StoryReadEventMarathonRequest)obj;
            jsonDict["event_marathon_id"] = serializedRequest.EventMarathonId;
            jsonDict["episode_no"] = serializedRequest.EpisodeNo;
            return jsonDict;
        }
        /// <summary>
        /// An episode is addressed by three numbers, and all three are always written. For example,
        /// chapter 2, part 1 and episode 3 give chapter_no 2, part_no 1 and episode_no 3.
        /// </summary>
        private static System.Collections.Generic.Dictionary<string, object> SerializeStoryReadMainRequest(object obj) {
            var jsonDict = new System.Collections.Generic.Dictionary<string, object>();
            var serializedRequest = (SelmeVel.Structure.StoryReadMainRequest)obj;
            jsonDict["chapter_no"] = serializedRequest.ChapterNo;
            jsonDict["part_no"] = serializedRequest.PartNo;
            jsonDict["episode_no"] = serializedRequest.EpisodeNo;
            return jsonDict;
        }
        private static System.Collections.Generic.Dictionary<string, object> SerializeStoryReadSideRequest(object obj) {
            var jsonDict = new System.Collections.Generic.Dictionary<string, object>();
            var serializedRequest = (SelmeVel.Structure.StoryReadSideRequest)obj;
            jsonDict["card_id"] = serializedRequest.CardId;
            jsonDict["episode_no"] = serializedRequest.EpisodeNo;
            return jsonDict;
        }
        private static System.Collections.Generic.Dictionary<string, object> SerializeStoryUnlockEventMarathonRequest(object obj) {
            var jsonDict = new System.Collections.Generic.Dictionary<string, object>();
            var serializedRequest = (SelmeVel.Structure.StoryUnlockEventMarathonRequest)obj;
            jsonDict["event_marathon_id"] = serializedRequest.EventMarathonId;
            jsonDict["episode_no"] = serializedRequest.EpisodeNo;
            return jsonDict;
        }
        /// <summary>
        /// This writes the same three keys as the read variant above. The two bodies differ only in
        /// the request type they cast to.
        /// </summary>
        private static System.Collections.Generic.Dictionary<string, object> SerializeStoryUnlockMainRequest(object obj) {
            var jsonDict = new System.Collections.Generic.Dictionary<string, object>();
            var serializedRequest = (SelmeVel.Structure.StoryUnlockMainRequest)obj;
            jsonDict["chapter_no"] = serializedRequest.ChapterNo;
            jsonDict["part_no"] = serializedRequest.PartNo;
            jsonDict["episode_no"] = serializedRequest.EpisodeNo;
            return jsonDict;
        }
        /// <summary>
        /// Required and optional members are mixed here. language_code, platform_type and
        /// third_platform_type are always present, while mask, third_platform_userid,
        /// third_platform_token and resemara_detection_identifier appear only when they are not
        /// null.
        /// </summary>
        private static System.Collections.Generic.Dictionary<string, object> SerializeThirdLoginRequest(object obj) {
            var jsonDict = new System.Collections.Generic.Dictionary<string, object>();
            var serializedRequest = (SelmeVel.Structure.ThirdLoginRequest)obj;
            jsonDict["language_code"] = serializedRequest.LanguageCode;
            // platform_type is stored without a cast, whereas third_platform_type below is
            // narrowed with (int).
            jsonDict["platform_type"] = serializedRequest.PlatformType;
            if (serializedRequest.Mask != null) jsonDict["mask"] = serializedRequest.Mask;
            jsonDict["third_platform_type"] = (int)serializedRequest.ThirdPlatformType;
            if (serializedRequest.ThirdPlatformUserid != null) jsonDict["third_platform_userid"] = serializedRequest.ThirdPlatformUserid;
            if (serializedRequest.ThirdPlatformToken != null) jsonDict["third_platform_token"] = serializedRequest.ThirdPlatformToken;
            if (serializedRequest.ResemaraDetectionIdentifier != null) jsonDict["resemara_detection_identifier"] = serializedRequest.ResemaraDetectionIdentifier;
            return jsonDict;
        }
        private static System.Collections.Generic.Dictionary<string, object> SerializeUnlinkRennotoIdRequest(object obj) {
            var jsonDict = new System.Collections.Generic.Dictionary<string, object>();
            var serializedRequest = (SelmeVel.Structure.UnlinkRennotoIdRequest)obj;
            // This is the only key, so a request whose EncryptedRennotoIdAuthCode is null
            // serializes to an empty dictionary.
            if (serializedRequest.EncryptedRennotoIdAuthCode != null) jsonDict["encrypted_rennoto_id_auth_code"] = serializedRequest.EncryptedRennotoIdAuthCode;
            return jsonDict;
        }
        private static System.Collections.Generic.Dictionary<string, object> SerializeUnlockContentRequest(object obj) {
            var jsonDict = new System.Collections.Generic.Dictionary<string, object>();
            var serializedRequest = (SelmeVel.Structure.UnlockContentRequest)obj;
            jsonDict["card_id"] = serializedRequest.CardId;
            jsonDict["stage"] = serializedRequest.Stage;
            // All three members are written with no null or HasValue test.
            jsonDict["uses_items"] = serializedRequest.UsesItems;
            return jsonDict;
        }
        private static System.Collections.Generic.Dictionary<string, object> SerializeUpdateCautionRequest(object obj) {
            var jsonDict = new System.Collections.Generic.Dictionary<string, object>();
            var serializedRequest = (SelmeVel.Structure.UpdateCautionRequest)obj;
            // This method, the user detail method and the user id search method each send one
            // user_id key and nothing else.
            jsonDict["user_id"] = serializedRequest.UserId;
            return jsonDict;
        }
        private static System.Collections.Generic.Dictionary<string, object> SerializeUserDetailRequest(object obj) {
            var jsonDict = new System.Collections.Generic.Dictionary<string, object>();
            var serializedRequest = (SelmeVel.Structure.UserDetailRequest)obj;
            jsonDict["user_id"] = serializedRequest.UserId;
            return jsonDict;
        }
        private static System.Collections.Generic.Dictionary<string, object> SerializeUserSearchNameRequest(object obj) {
            var jsonDict = new System.Collections.Generic.Dictionary<string, object>();
            var serializedRequest = (SelmeVel.Structure.UserSearchNameRequest)obj;
            // When SearchName is null, search_name is left out, so the result is an empty
            // dictionary rather than a key holding null.
            if (serializedRequest.SearchName != null) jsonDict["search_name"] = serializedRequest.SearchName;
            return jsonDict;
        }
        private static System.Collections.Generic.Dictionary<string, object> SerializeUserSearchUserIdRequest(object obj) {
            var jsonDict = new System.Collections.Generic.Dictionary<string, object>();
            var serializedRequest = (SelmeVel.Structure.UserSearchUserIdRequest)obj;
            jsonDict["user_id"] = serializedRequest.UserId;
            return jsonDict;
        }
        private static System.Collections.Generic.Dictionary<string, object> SerializeVerifyMobileRequest(object obj) {
            var jsonDict = new System.Collections.Generic.Dictionary<string, object>();
            var serializedRequest = (SelmeVel.Structure.VerifyMobileRequest)obj;
            if (serializedRequest.AccountName != null) jsonDict["account_name"] = serializedRequest.AccountName;
            if (serializedRequest.MessageCode != null) jsonDict["message_code"] = serializedRequest.MessageCode;
            return jsonDict;
        }
        private static System.Collections.Generic.Dictionary<string, object> SerializeVerifyUserIdentityRequest(object obj) {
            var jsonDict = new System.Collections.Generic.Dictionary<string, object>();
            var serializedRequest = (SelmeVel.Structure.VerifyUserIdentityRequest)obj;
            // Each identity member is tested on its own, so any subset of the three keys may be
            // present.
            if (serializedRequest.UserName != null) jsonDict["user_name"] = serializedRequest.UserName;
            if (serializedRequest.IdentityNum != null) jsonDict["identity_num"] = serializedRequest.IdentityNum;
            if (serializedRequest.MobileNum != null) jsonDict["mobile_num"] = serializedRequest.MobileNum;
            return jsonDict;
        }

        /// <summary>
        /// Nothing is read from jsonDict. Whatever the payload holds, the result carries only the
        /// defaults set by the type's constructor.
        /// </summary>
        private static SelmeVel.Structure.ActiveGameResponse DeserializeActiveGameResponse(System.Collections.Generic.Dictionary<string, object> jsonDict) {
            var response = new SelmeVel.Structure.ActiveGameResponse();
            return response;
        }
        private static SelmeVel.Structure.AppealNoticeItem DeserializeAppealNoticeItem(System.Collections.Generic.Dictionary<string, object> jsonDict) {
            var response = new SelmeVel.Structure.AppealNoticeItem();
            // appeal_notice_id is required. The indexer throws KeyNotFoundException if the key is
            // missing, and the unbox throws InvalidCastException if the boxed value is not exactly
            // a long, for example a boxed int. In an unchecked context, the later (int) keeps only
            // the low 32 bits, so 4294967297 becomes 1.
            response.AppealNoticeId = (int)(long)jsonDict["appeal_notice_id"];
            // Text members go through TryGetValue and then a (string) cast. A null result stays
            // null, but a value that is not a string makes the cast throw.
            response.Title = (string)TryGetValue(jsonDict, "title");
            response.Content = (string)TryGetValue(jsonDict, "content");
            response.BannerPath = (string)TryGetValue(jsonDict, "banner_path");
            return response;
        }
        private static SelmeVel.Structure.ApplePurchaseExceptionResponse DeserializeApplePurchaseExceptionResponse(System.Collections.Generic.Dictionary<string, object> jsonDict) {
            var response = new SelmeVel.Structure.ApplePurchaseExceptionResponse();
            // result_code follows the same required-long rule, and message is read as optional
            // text.
            response.ResultCode = (int)(long)jsonDict["result_code"];
            response.Message = (string)TryGetValue(jsonDict, "message");
            return response;
        }
        private static SelmeVel.Structure.ApplePurchaseResponse DeserializeApplePurchaseResponse(System.Collections.Generic.Dictionary<string, object> jsonDict) {
            var response = new SelmeVel.Structure.ApplePurchaseResponse();
            response.ResultCode = (int)(long)jsonDict["result_code"];
            // In the next two statements, the id list is mapped element by element with a (string)
            // cast, with null elements staying null. The user_model dictionary is passed to
            // DeserializeUserModel. Each property is set to null when TryGetValue yields null.
            response.Message = (string)TryGetValue(jsonDict, "message");
            { var list = (System.Collections.Generic.List<object>)TryGetValue(jsonDict, "skipped_transaction_ids"); response.SkippedTransactionIds = list != null ? list.Select(m => (string)m).ToList() : null; }
            { var dict = (System.Collections.Generic.Dictionary<string, object>)TryGetValue(jsonDict, "user_model"); response.UserModel = dict != null ? DeserializeUserModel(dict) : null; }
            return response;
        }
        /// <summary>
        /// No key is read, so the result is a default instance whatever jsonDict contains.
        /// </summary>
        private static SelmeVel.Structure.BaseUserModelElement DeserializeBaseUserModelElement(System.Collections.Generic.Dictionary<string, object> jsonDict) {
            var response = new SelmeVel.Structure.BaseUserModelElement();
            return response;
        }
        private static SelmeVel.Structure.CardConsumedHistoryItem DeserializeCardConsumedHistoryItem(System.Collections.Generic.Dictionary<string, object> jsonDict) {
            var response = new SelmeVel.Structure.CardConsumedHistoryItem();
            response.CardMasterId = (int)(long)jsonDict["card_master_id"];
            // Enum.ToObject converts the long without checking that it is defined. A reason of 99
            // with no matching member still produces an enum value of 99 instead of failing.
            response.Reason = (Penguin.DM.Dbapi.CardConsumedHistoryReason)Enum.ToObject(typeof(Penguin.DM.Dbapi.CardConsumedHistoryReason), (long)jsonDict["reason"]);
            // created_at stays a long, so unlike the int fields it is not narrowed.
            response.CreatedAt = (long)jsonDict["created_at"];
            return response;
        }
        private static SelmeVel.Structure.CardLevelUpCampaign DeserializeCardLevelUpCampaign(System.Collections.Generic.Dictionary<string, object> jsonDict) {
            var response = new SelmeVel.Structure.CardLevelUpCampaign();
            // Five keys are required and one is optional. A missing id, factor, start_at or end_at
            // throws, while a missing name leaves Name null.
            response.Id = (int)(long)jsonDict["id"];
            response.CardExpFactor = (int)(long)jsonDict["card_exp_factor"];
            response.SkillLevelUpRateFactor = (int)(long)jsonDict["skill_level_up_rate_factor"];
            response.Name = (string)TryGetValue(jsonDict, "name");
            // start_at and end_at are unboxed straight to long with no narrowing, so they keep
            // their full 64-bit range.
            response.StartAt = (long)jsonDict["start_at"];
            response.EndAt = (long)jsonDict["end_at"];
            return response;
        }
        private static SelmeVel.Structure.CardLevelUpCampaignListResponse DeserializeCardLevelUpCampaignListResponse(System.Collections.Generic.Dictionary<string, object> jsonDict) {
            // Null list elements stay null in Campaigns. Any other element must be a dictionary
            // and is passed to DeserializeCardLevelUpCampaign. ToList runs the Select at once, so
            // a malformed element throws here and not later when the list is read.
            var response = new SelmeVel.Structure.CardLevelUpCampaignListResponse();
            { var list = (System.Collections.Generic.List<object>)TryGetValue(jsonDict, "campaigns"); response.Campaigns = list != null ? list.Select(m => m != null ? DeserializeCardLevelUpCampaign((System.Collections.Generic.Dictionary<string, object>)m) : null).ToList() : null; }
            return response;
        }
        /// <summary>
        /// jsonDict is not read, so the caller gets a default instance.
        /// </summary>
        private static SelmeVel.Structure.CheckUserIsExistResponse DeserializeCheckUserIsExistResponse(System.Collections.Generic.Dictionary<string, object> jsonDict) {
            var response = new SelmeVel.Structure.CheckUserIsExistResponse();
            return response;
        }
        private static SelmeVel.Structure.ClearReward DeserializeClearReward(System.Collections.Generic.Dictionary<string, object> jsonDict) {
            // The nested item is optional and is decoded by DeserializeItem when present.
            // reward_type, read next, is required.
            var response = new SelmeVel.Structure.ClearReward();
            { var dict = (System.Collections.Generic.Dictionary<string, object>)TryGetValue(jsonDict, "item"); response.Item = dict != null ? DeserializeItem(dict) : null; }
            response.RewardType = (Penguin.DM.Dbapi.LiveClearRewardType)Enum.ToObject(typeof(Penguin.DM.Dbapi.LiveClearRewardType), (long)jsonDict["reward_type"]);
            return response;
        }
        /// <summary>
        /// No key is read here, so the payload makes no difference to the result.
        /// </summary>
        private static SelmeVel.Structure.CollectUserSetupResponse DeserializeCollectUserSetupResponse(System.Collections.Generic.Dictionary<string, object> jsonDict) {
            var response = new SelmeVel.Structure.CollectUserSetupResponse();
            return response;
        }
        private static SelmeVel.Structure.CommonErrorResponse DeserializeCommonErrorResponse(System.Collections.Generic.Dictionary<string, object> jsonDict) {
            var response = new SelmeVel.Structure.CommonErrorResponse();
            // error_code is required and comes from a boxed long. Because Enum.ToObject accepts
            // undefined numbers, a switch over ErrorCode can meet values that have no named
            // member.
            response.ErrorCode = (Penguin.DM.Dbapi.ErrorCode)Enum.ToObject(typeof(Penguin.DM.Dbapi.ErrorCode), (long)jsonDict["error_code"]);
            return response;
        }
        private static SelmeVel.Structure.DebugBillingExceptionResponse DeserializeDebugBillingExceptionResponse(System.Collections.Generic.Dictionary<string, object> jsonDict) {
            var response = new SelmeVel.Structure.DebugBillingExceptionResponse();
            // This has the same shape as the purchase exception reader: a required result_code
            // narrowed to int and an optional message.
            response.ResultCode = (int)(long)jsonDict["result_code"];
            response.Message = (string)TryGetValue(jsonDict, "message");
            return response;
        }
        /// <summary>
        /// jsonDict is ignored, and a new default instance is returned.
        /// </summary>
        private static SelmeVel.Structure.EmptyResponse DeserializeEmptyResponse(System.Collections.Generic.Dictionary<string, object> jsonDict) {
            var response = new SelmeVel.Structure.EmptyResponse();
            return response;
        }
        private static SelmeVel.Structure.FetchCardConsumedHistoriesResponse DeserializeFetchCardConsumedHistoriesResponse(System.Collections.Generic.Dictionary<string, object> jsonDict) {
            // history_items is optional, and its null elements are kept as null. Every other
            // element must be a dictionary, or the cast throws.
            var response = new SelmeVel.Structure.FetchCardConsumedHistoriesResponse();
            { var list = (System.Collections.Generic.List<object>)TryGetValue(jsonDict, "history_items"); response.HistoryItems = list != null ? list.Select(m => m != null ? DeserializeCardConsumedHistoryItem((System.Collections.Generic.Dictionary<string, object>)m) : null).ToList() : null; }
            // page and page_count are both required and are narrowed from long to int. A payload
            // without them throws KeyNotFoundException after the list has already been built.
            response.Page = (int)(long)jsonDict["page"];
            response.PageCount = (int)(long)jsonDict["page_count"];
            return response;
        }
        private static SelmeVel.Structure.FetchGachaHistoriesResponse DeserializeFetchGachaHistoriesResponse(System.Collections.Generic.Dictionary<string, object> jsonDict) {
            // This mirrors the card history reader and differs only in the element deserializer it
            // calls on each non-null item.
            var response = new SelmeVel.Structure.FetchGachaHistoriesResponse();
            { var list = (System.Collections.Generic.List<object>)TryGetValue(jsonDict, "history_items"); response.HistoryItems = list != null ? list.Select(m => m != null ? DeserializeGachaHistoryItem((System.Collections.Generic.Dictionary<string, object>)m) : null).ToList() : null; }
            response.Page = (int)(long)jsonDict["page"];
            response.PageCount = (int)(long)jsonDict["page_count"];
            return response;
        }
        private static SelmeVel.Structure.FetchHistoriesResponse DeserializeFetchHistoriesResponse(System.Collections.Generic.Dictionary<string, object> jsonDict) {
            // This follows the same pattern again, with DeserializeHistoryItem decoding each
            // non-null element and required page and page_count fields.
            var response = new SelmeVel.Structure.FetchHistoriesResponse();
            { var list = (System.Collections.Generic.List<object>)TryGetValue(jsonDict, "history_items"); response.HistoryItems = list != null ? list.Select(m => m != null ? DeserializeHistoryItem((System.Collections.Generic.Dictionary<string, object>)m) : null).ToList() : null; }
            response.Page = (int)(long)jsonDict["page"];
            response.PageCount = (int)(long)jsonDict["page_count"];
            return response;
        }
    }
}
