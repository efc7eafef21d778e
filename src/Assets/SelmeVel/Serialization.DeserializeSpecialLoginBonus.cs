/*
 * Turns dictionaries from a JSON parse into typed model and response objects, with one private
 * static method per target type in the partial Serialization class. Each method creates a new
 * instance and fills its properties one key at a time. Required scalars are read with the indexer
 * and unboxed directly. Strings, nullable numbers, nested objects and lists go through TryGetValue
 * and stay null when it yields null. Nested objects and list elements are passed to sibling
 * Deserialize methods, so a response is built from its innermost records outward, and the methods
 * here keep no fields or shared state.
 */
using SelmeVel;
using SelmeVel.Structure;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SelmeVel {
  public static partial class Serialization {

    /// <summary>
    /// Required keys are read with the indexer, so an absent "id", "day", "start_at", "end_at" or
    /// "is_stamp" throws KeyNotFoundException and no partial object is returned. Each double cast
    /// first unboxes, which succeeds only when the stored value is a boxed Int64; a boxed Int32 or
    /// Double throws InvalidCastException.
    /// </summary>
    private static SpecialLoginBonus DeserializeSpecialLoginBonus(Dictionary<String, object> jsonDict) {
        var result = new SpecialLoginBonus();
        // The outer cast narrows to Int32. Unless the build turns on overflow checking, it keeps
        // only the low 32 bits, so 4294967297 becomes 1 instead of failing.
        result.Id = (Int32)((Int64)jsonDict["id"]);
        result.Day = (Int32)((Int64)jsonDict["day"]);
        // A null from TryGetValue leaves ItemList null. That differs from an empty JSON array,
        // which produces an empty list.
        var itemListArray = (List<object>)TryGetValue(jsonDict, "item_list");
        // Each element goes to DeserializeItem in source order. Null elements stay null in place
        // rather than being dropped, so indices match the JSON array. ToList runs the projection
        // at once, so a malformed element throws here and not on a later enumeration.
        result.ItemList = itemListArray != null ? itemListArray.Select(m => m == null ? null : DeserializeItem((Dictionary<String, object>)m)).ToList() : null;
        result.Title = (String)TryGetValue(jsonDict, "title");
        // Kept as Int64 with no narrowing, so values beyond the Int32 range survive intact.
        result.StartAt = (Int64)jsonDict["start_at"];
        result.EndAt = (Int64)jsonDict["end_at"];
        result.BackgroundAssetPath = (String)TryGetValue(jsonDict, "background_asset_path");
        // Unboxing to Boolean needs a real JSON boolean; a numeric 0 or 1 throws
        // InvalidCastException.
        result.IsStamp = (Boolean)jsonDict["is_stamp"];
        return result;
    }

    /// <summary>
    /// Only error_key is read and every other key is ignored; a null from TryGetValue leaves
    /// ErrorKey null.
    /// </summary>
    private static StartLiveRecoverableExceptionResponse DeserializeStartLiveRecoverableExceptionResponse(Dictionary<String, object> jsonDict) {
        var result = new StartLiveRecoverableExceptionResponse();
        result.ErrorKey = (String)TryGetValue(jsonDict, "error_key");
        return result;
    }

    /// <summary>
    /// Builds the result from a required transaction id plus two optional parts. The list and the
    /// nested object each go through their own sibling method and are left null when TryGetValue
    /// yields null.
    /// </summary>
    private static StartLiveResponse DeserializeStartLiveResponse(Dictionary<String, object> jsonDict) {
        var result = new StartLiveResponse();
        result.TransactionId = (Int32)((Int64)jsonDict["transaction_id"]);
        var noteInfoListArray = (List<object>)TryGetValue(jsonDict, "note_info_list");
        result.NoteInfoList = noteInfoListArray != null ? noteInfoListArray.Select(m => m == null ? null : DeserializeNoteInfo((Dictionary<String, object>)m)).ToList() : null;
        // Despite the variable name, this holds a single JSON object cast to a dictionary; a JSON
        // array under live_tap_info would throw InvalidCastException here.
        var liveTapInfoArray = (Dictionary<String, object>)TryGetValue(jsonDict, "live_tap_info");
        result.LiveTapInfo = liveTapInfoArray != null ? DeserializeLiveTapInfo(liveTapInfoArray) : null;
        return result;
    }

    /// <summary>
    /// A missing user_id throws, while a null authorization_key only leaves the string null.
    /// </summary>
    private static StartupResponse DeserializeStartupResponse(Dictionary<String, object> jsonDict) {
        var result = new StartupResponse();
        result.UserId = (Int32)((Int64)jsonDict["user_id"]);
        result.AuthorizationKey = (String)TryGetValue(jsonDict, "authorization_key");
        return result;
    }

    /// <summary>
    /// The three integers are required; title and file_name are optional strings.
    /// </summary>
    private static StoryEventEpisode DeserializeStoryEventEpisode(Dictionary<String, object> jsonDict) {
        var result = new StoryEventEpisode();
        result.UniqueId = (Int32)((Int64)jsonDict["unique_id"]);
        result.EpisodeNo = (Int32)((Int64)jsonDict["episode_no"]);
        result.Title = (String)TryGetValue(jsonDict, "title");
        result.FileName = (String)TryGetValue(jsonDict, "file_name");
        result.StoryEventPoint = (Int32)((Int64)jsonDict["story_event_point"]);
        return result;
    }

    /// <summary>
    /// Mixes required numbers and a flag with an optional string and an optional nested object. The
    /// result can therefore come back with AuthorizationKey or VerifyFlag null while every other
    /// field is set.
    /// </summary>
    private static ThirdLoginResponse DeserializeThirdLoginResponse(Dictionary<String, object> jsonDict) {
        var result = new ThirdLoginResponse();
        result.UserId = (Int32)((Int64)jsonDict["user_id"]);
        result.IsNew = (Boolean)jsonDict["is_new"];
        result.AuthorizationKey = (String)TryGetValue(jsonDict, "authorization_key");
        result.AuthorizationCount = (Int32)((Int64)jsonDict["authorization_count"]);
        // The nested object goes to DeserializeVerifyIdFlag only when TryGetValue yields a
        // dictionary.
        var verifyFlagDict = (Dictionary<String, object>)TryGetValue(jsonDict, "verify_flag");
        result.VerifyFlag = verifyFlagDict != null ? DeserializeVerifyIdFlag(verifyFlagDict) : null;
        return result;
    }

    /// <summary>
    /// ImagePath and TransitionParameter are optional strings, while transition_type is required.
    /// </summary>
    private static TopBanner DeserializeTopBanner(Dictionary<String, object> jsonDict) {
        var result = new TopBanner();
        result.ImagePath = (String)TryGetValue(jsonDict, "image_path");
        // Enum.ToObject converts the raw Int64 to the enum without checking that a named member
        // exists. An unknown number such as 99 therefore produces an enum value of 99 rather than
        // an error.
        result.TransitionType = (Penguin.DM.Dbapi.BannerTransitionType)System.Enum.ToObject(typeof(Penguin.DM.Dbapi.BannerTransitionType), (Int64)jsonDict["transition_type"]);
        result.TransitionParameter = (String)TryGetValue(jsonDict, "transition_parameter");
        return result;
    }

    /// <summary>
    /// Uses the same enum handling as DeserializeTopBanner: category must be a boxed Int64 and is
    /// mapped without a range check.
    /// </summary>
    private static TopShopAppealBanner DeserializeTopShopAppealBanner(Dictionary<String, object> jsonDict) {
        var result = new TopShopAppealBanner();
        result.ImagePath = (String)TryGetValue(jsonDict, "image_path");
        result.Text = (String)TryGetValue(jsonDict, "text");
        result.Category = (Penguin.DM.Dbapi.ProductCategory)System.Enum.ToObject(typeof(Penguin.DM.Dbapi.ProductCategory), (Int64)jsonDict["category"]);
        return result;
    }

    /// <summary>
    /// Wraps only the nested user model; DeserializeUserModel is called only when TryGetValue
    /// yields a non-null dictionary.
    /// </summary>
    private static TutorialNextStepResponse DeserializeTutorialNextStepResponse(Dictionary<String, object> jsonDict) {
        var result = new TutorialNextStepResponse();
        var userModelDict = (Dictionary<String, object>)TryGetValue(jsonDict, "user_model");
        result.UserModel = userModelDict != null ? DeserializeUserModel(userModelDict) : null;
        return result;
    }

    /// <summary>
    /// Reads the same note_info_list shape as DeserializeStartLiveResponse, but without a
    /// transaction id or tap info.
    /// </summary>
    private static TutorialStartLiveResponse DeserializeTutorialStartLiveResponse(Dictionary<String, object> jsonDict) {
        var result = new TutorialStartLiveResponse();
        var noteInfoListArray = (List<object>)TryGetValue(jsonDict, "note_info_list");
        result.NoteInfoList = noteInfoListArray != null ? noteInfoListArray.Select(m => m == null ? null : DeserializeNoteInfo((Dictionary<String, object>)m)).ToList() : null;
        return result;
    }

    /// <summary>
    /// The dictionary is not read at all, so callers get a default-constructed object even when the
    /// JSON has content.
    /// </summary>
    private static TwitterAPIErrorResponse DeserializeTwitterAPIErrorResponse(Dictionary<String, object> jsonDict) {
        var result = new TwitterAPIErrorResponse();
        return result;
    }

    /// <summary>
    /// Like the other empty-bodied methods here, returns a new instance without reading any key, so
    /// extra or unknown keys never cause a failure.
    /// </summary>
    private static UnlinkGameServiceResponse DeserializeUnlinkGameServiceResponse(Dictionary<String, object> jsonDict) {
        var result = new UnlinkGameServiceResponse();
        return result;
    }

    private static UnlinkRennotoIdResponse DeserializeUnlinkRennotoIdResponse(Dictionary<String, object> jsonDict) {
        var result = new UnlinkRennotoIdResponse();
        return result;
    }

    private static UnlinkTwitterResponse DeserializeUnlinkTwitterResponse(Dictionary<String, object> jsonDict) {
        var result = new UnlinkTwitterResponse();
        return result;
    }

    /// <summary>
    /// Only acquired_at is read, as a full Int64.
    /// </summary>
    private static UserBackgroundImage DeserializeUserBackgroundImage(Dictionary<String, object> jsonDict) {
        var result = new UserBackgroundImage();
        result.AcquiredAt = (Int64)jsonDict["acquired_at"];
        return result;
    }

    /// <summary>
    /// purchase_limit is nullable. Unboxing a null object to Int64? yields null, and a boxed Int64
    /// is narrowed to Int32?, so 500 stays 500 while a null from TryGetValue stays null.
    /// </summary>
    private static UserBilling DeserializeUserBilling(Dictionary<String, object> jsonDict) {
        var result = new UserBilling();
        result.PurchaseLimit = (Int32?)((Int64?)TryGetValue(jsonDict, "purchase_limit"));
        result.PurchasedSnsCoinInThisMonth = (Int32)((Int64)jsonDict["purchased_sns_coin_in_this_month"]);
        return result;
    }

    /// <summary>
    /// The single item is optional and goes through DeserializeItem only when a dictionary is
    /// present.
    /// </summary>
    private static UserBirthdayBonus DeserializeUserBirthdayBonus(Dictionary<String, object> jsonDict) {
        var result = new UserBirthdayBonus();
        var itemDict = (Dictionary<String, object>)TryGetValue(jsonDict, "item");
        result.Item = itemDict != null ? DeserializeItem(itemDict) : null;
        return result;
    }

    /// <summary>
    /// Every key here is read with the indexer, so this method either returns a fully populated
    /// card or throws.
    /// </summary>
    private static UserCard DeserializeUserCard(Dictionary<String, object> jsonDict) {
        var result = new UserCard();
        result.Id = (Int32)((Int64)jsonDict["id"]);
        result.CardMasterId = (Int32)((Int64)jsonDict["card_master_id"]);
        result.IsLock = (Boolean)jsonDict["is_lock"];
        result.Level = (Int32)((Int64)jsonDict["level"]);
        result.Exp = (Int32)((Int64)jsonDict["exp"]);
        result.SkillLevel = (Int32)((Int64)jsonDict["skill_level"]);
        result.SkillExp = (Int32)((Int64)jsonDict["skill_exp"]);
        result.Grade = (Int32)((Int64)jsonDict["grade"]);
        // Left as Int64, while the counters above are narrowed to Int32.
        result.AcquiredAt = (Int64)jsonDict["acquired_at"];
        // Mapped through Enum.ToObject, so an undefined stage number is accepted as is.
        result.CurrentCardImageStep = (Penguin.DM.Dbapi.CardImageStep)System.Enum.ToObject(typeof(Penguin.DM.Dbapi.CardImageStep), (Int64)jsonDict["current_card_image_step"]);
        return result;
    }

    /// <summary>
    /// Both keys are required, and amount is narrowed from Int64 to Int32.
    /// </summary>
    private static UserCardExpItem DeserializeUserCardExpItem(Dictionary<String, object> jsonDict) {
        var result = new UserCardExpItem();
        result.CardExpItemId = (Int32)((Int64)jsonDict["card_exp_item_id"]);
        result.Amount = (Int32)((Int64)jsonDict["amount"]);
        return result;
    }

    /// <summary>
    /// Every field is required except last_took_off_suit_at, which may be null.
    /// </summary>
    private static UserCardUnique DeserializeUserCardUnique(Dictionary<String, object> jsonDict) {
        var result = new UserCardUnique();
        result.CardMasterId = (Int32)((Int64)jsonDict["card_master_id"]);
        result.UnlockedCardImageStep = (Penguin.DM.Dbapi.CardImageStep)System.Enum.ToObject(typeof(Penguin.DM.Dbapi.CardImageStep), (Int64)jsonDict["unlocked_card_image_step"]);
        result.LiveParticipationCount = (Int32)((Int64)jsonDict["live_participation_count"]);
        result.HasSuit = (Boolean)jsonDict["has_suit"];
        result.AcquiredCount = (Int32)((Int64)jsonDict["acquired_count"]);
        result.AddAbilityStage = (Int32)((Int64)jsonDict["add_ability_stage"]);
        result.ContentFlowStage = (Int32)((Int64)jsonDict["content_flow_stage"]);
        result.VoiceConditionStage = (Int32)((Int64)jsonDict["voice_condition_stage"]);
        result.StorySideNo = (Int32)((Int64)jsonDict["story_side_no"]);
        // The value is unboxed to Int64? and stays 64-bit; a null from TryGetValue gives null
        // rather than zero.
        result.LastTookOffSuitAt = (Int64?)((Int64?)TryGetValue(jsonDict, "last_took_off_suit_at"));
        result.FirstAcquiredAt = (Int64)jsonDict["first_acquired_at"];
        result.GradeupCount = (Int32)((Int64)jsonDict["gradeup_count"]);
        result.ExchangeToMedalCount = (Int32)((Int64)jsonDict["exchange_to_medal_count"]);
        result.MaxLevelCount = (Int32)((Int64)jsonDict["max_level_count"]);
        return result;
    }

    /// <summary>
    /// Has the same two-field shape as DeserializeUserCardExpItem, with a different id key.
    /// </summary>
    private static UserContentUnlockItem DeserializeUserContentUnlockItem(Dictionary<String, object> jsonDict) {
        var result = new UserContentUnlockItem();
        result.ContentUnlockItemId = (Int32)((Int64)jsonDict["content_unlock_item_id"]);
        result.Amount = (Int32)((Int64)jsonDict["amount"]);
        return result;
    }

    /// <summary>
    /// deck_id is the only required key; the name and all seven card slots are optional.
    /// </summary>
    private static UserDeck DeserializeUserDeck(Dictionary<String, object> jsonDict) {
        var result = new UserDeck();
        result.DeckId = (Int32)((Int64)jsonDict["deck_id"]);
        result.Name = (String)TryGetValue(jsonDict, "name");
        // Each slot is read on its own, so a deck can have, for example, slots 1 and 3 filled and
        // slot 2 null. A null slot is kept in place, not shifted or compacted.
        result.UserCardId1 = (Int32?)((Int64?)TryGetValue(jsonDict, "user_card_id_1"));
        result.UserCardId2 = (Int32?)((Int64?)TryGetValue(jsonDict, "user_card_id_2"));
        result.UserCardId3 = (Int32?)((Int64?)TryGetValue(jsonDict, "user_card_id_3"));
        result.UserCardId4 = (Int32?)((Int64?)TryGetValue(jsonDict, "user_card_id_4"));
        result.UserCardId5 = (Int32?)((Int64?)TryGetValue(jsonDict, "user_card_id_5"));
        result.UserCardId6 = (Int32?)((Int64?)TryGetValue(jsonDict, "user_card_id_6"));
        result.UserCardId7 = (Int32?)((Int64?)TryGetValue(jsonDict, "user_card_id_7"));
        return result;
    }

    /// <summary>
    /// The required scalars are read before any list, so a missing one throws before the lists are
    /// touched. Each of the four lists goes through its own Lite deserializer and stays null on its
    /// own when TryGetValue yields null.
    /// </summary>
    private static UserDetailResponse DeserializeUserDetailResponse(Dictionary<String, object> jsonDict) {
        var result = new UserDetailResponse();
        result.UserId = (Int32)((Int64)jsonDict["user_id"]);
        result.Name = (String)TryGetValue(jsonDict, "name");
        result.Message = (String)TryGetValue(jsonDict, "message");
        result.LastLoginAt = (Int64)jsonDict["last_login_at"];
        result.LeaderCardId = (Int32)((Int64)jsonDict["leader_card_id"]);
        result.LeaderCardImageStep = (Penguin.DM.Dbapi.CardImageStep)System.Enum.ToObject(typeof(Penguin.DM.Dbapi.CardImageStep), (Int64)jsonDict["leader_card_image_step"]);
        result.Level = (Int32)((Int64)jsonDict["level"]);
        result.CanFriendRequest = (Boolean)jsonDict["can_friend_request"];
        result.LiveTotalCount = (Int32)((Int64)jsonDict["live_total_count"]);
        // Optional: null when TryGetValue yields null, otherwise the Int64 narrowed to Int32.
        result.FavoriteIdolId = (Int32?)((Int64?)TryGetValue(jsonDict, "favorite_idol_id"));
        // The element deserializers used for these lists are Lite variants, which read fewer keys
        // than full counterparts such as DeserializeUserIdolFriendship.
        var userFriendshipListArray = (List<object>)TryGetValue(jsonDict, "user_friendship_list");
        result.UserFriendshipList = userFriendshipListArray != null ? userFriendshipListArray.Select(m => m == null ? null : DeserializeUserIdolFriendshipLite((Dictionary<String, object>)m)).ToList() : null;
        var userIdolListArray = (List<object>)TryGetValue(jsonDict, "user_idol_list");
        result.UserIdolList = userIdolListArray != null ? userIdolListArray.Select(m => m == null ? null : DeserializeUserIdolLite((Dictionary<String, object>)m)).ToList() : null;
        var userDifficultySummaryListArray = (List<object>)TryGetValue(jsonDict, "user_difficulty_summary_list");
        result.UserDifficultySummaryList = userDifficultySummaryListArray != null ? userDifficultySummaryListArray.Select(m => m == null ? null : DeserializeUserLiveDifficultySummaryLite((Dictionary<String, object>)m)).ToList() : null;
        var userLiveClearCountListArray = (List<object>)TryGetValue(jsonDict, "user_live_clear_count_list");
        result.UserLiveClearCountList = userLiveClearCountListArray != null ? userLiveClearCountListArray.Select(m => m == null ? null : DeserializeUserLiveClearCountLite((Dictionary<String, object>)m)).ToList() : null;
        return result;
    }

    /// <summary>
    /// The two enum fields are mapped with Enum.ToObject, and current_mission_id is the only
    /// optional key.
    /// </summary>
    private static UserEventMarathon DeserializeUserEventMarathon(Dictionary<String, object> jsonDict) {
        var result = new UserEventMarathon();
        result.EventMarathonId = (Int32)((Int64)jsonDict["event_marathon_id"]);
        result.Point = (Int32)((Int64)jsonDict["point"]);
        // status and difficulty use different enum types but the same conversion with no
        // defined-member check.
        result.Status = (Penguin.DM.Dbapi.EventMarathonStatus)System.Enum.ToObject(typeof(Penguin.DM.Dbapi.EventMarathonStatus), (Int64)jsonDict["status"]);
        result.Difficulty = (Penguin.DM.Dbapi.LiveDifficulty)System.Enum.ToObject(typeof(Penguin.DM.Dbapi.LiveDifficulty), (Int64)jsonDict["difficulty"]);
        result.CurrentLiveClearNo = (Int32)((Int64)jsonDict["current_live_clear_no"]);
        result.MaxLiveClearNo = (Int32)((Int64)jsonDict["max_live_clear_no"]);
        result.CurrentMissionId = (Int32?)((Int64?)TryGetValue(jsonDict, "current_mission_id"));
        result.CurrentMissionCount = (Int32)((Int64)jsonDict["current_mission_count"]);
        result.ClearCount = (Int32)((Int64)jsonDict["clear_count"]);
        result.EventPointBonus = (Int32)((Int64)jsonDict["event_point_bonus"]);
        return result;
    }

    /// <summary>
    /// Reads three required counters, each narrowed to Int32.
    /// </summary>
    private static UserGachaPoint DeserializeUserGachaPoint(Dictionary<String, object> jsonDict) {
        var result = new UserGachaPoint();
        result.FreeAmount = (Int32)((Int64)jsonDict["free_amount"]);
        result.AppleAmount = (Int32)((Int64)jsonDict["apple_amount"]);
        result.GoogleAmount = (Int32)((Int64)jsonDict["google_amount"]);
        return result;
    }

    /// <summary>
    /// All five keys are required and narrowed to Int32.
    /// </summary>
    private static UserIdol DeserializeUserIdol(Dictionary<String, object> jsonDict) {
        var result = new UserIdol();
        result.IdolId = (Int32)((Int64)jsonDict["idol_id"]);
        result.SelectedCardId = (Int32)((Int64)jsonDict["selected_card_id"]);
        result.SelectedBackgroundImageId = (Int32)((Int64)jsonDict["selected_background_image_id"]);
        result.LoveLevel = (Int32)((Int64)jsonDict["love_level"]);
        result.Love = (Int32)((Int64)jsonDict["love"]);
        return result;
    }

    /// <summary>
    /// Reads both the current and the before values. DeserializeUserIdolFriendshipLite reads only
    /// the first two of these keys.
    /// </summary>
    private static UserIdolFriendship DeserializeUserIdolFriendship(Dictionary<String, object> jsonDict) {
        var result = new UserIdolFriendship();
        result.IdolFriendshipId = (Int32)((Int64)jsonDict["idol_friendship_id"]);
        result.Friendship = (Int32)((Int64)jsonDict["friendship"]);
        result.FriendshipLevel = (Int32)((Int64)jsonDict["friendship_level"]);
        result.BeforeFriendship = (Int32)((Int64)jsonDict["before_friendship"]);
        result.BeforeFriendshipLevel = (Int32)((Int64)jsonDict["before_friendship_level"]);
        return result;
    }

    private static UserIdolFriendshipLite DeserializeUserIdolFriendshipLite(Dictionary<String, object> jsonDict) {
        var result = new UserIdolFriendshipLite();
        result.IdolFriendshipId = (Int32)((Int64)jsonDict["idol_friendship_id"]);
        result.Friendship = (Int32)((Int64)jsonDict["friendship"]);
        return result;
    }

    /// <summary>
    /// Reads live_participation_count, which DeserializeUserIdol does not read, and omits the
    /// selection and love fields.
    /// </summary>
    private static UserIdolLite DeserializeUserIdolLite(Dictionary<String, object> jsonDict) {
        var result = new UserIdolLite();
        result.IdolId = (Int32)((Int64)jsonDict["idol_id"]);
        result.LoveLevel = (Int32)((Int64)jsonDict["love_level"]);
        result.LiveParticipationCount = (Int32)((Int64)jsonDict["live_participation_count"]);
        return result;
    }

    /// <summary>
    /// Element deserializer for user_live_clear_count_list in DeserializeUserDetailResponse.
    /// </summary>
    private static UserLiveClearCountLite DeserializeUserLiveClearCountLite(Dictionary<String, object> jsonDict) {
        var result = new UserLiveClearCountLite();
        result.LiveInfoId = (Int32)((Int64)jsonDict["live_info_id"]);
        result.ClearCount = (Int32)((Int64)jsonDict["clear_count"]);
        return result;
    }

    /// <summary>
    /// Reads the same twelve keys in the same order as the Campaign, EventMarathon and Permanent
    /// variants below, and only the result type differs. A key change must therefore be made in all
    /// four methods.
    /// </summary>
    private static UserLiveDifficulty DeserializeUserLiveDifficulty(Dictionary<String, object> jsonDict) {
        var result = new UserLiveDifficulty();
        result.LiveDifficultyId = (Int32)((Int64)jsonDict["live_difficulty_id"]);
        result.MaxScore = (Int32)((Int64)jsonDict["max_score"]);
        result.MaxCombo = (Int32)((Int64)jsonDict["max_combo"]);
        result.PlayCount = (Int32)((Int64)jsonDict["play_count"]);
        result.ClearCount = (Int32)((Int64)jsonDict["clear_count"]);
        result.CancelCount = (Int32)((Int64)jsonDict["cancel_count"]);
        result.NotClearedCount = (Int32)((Int64)jsonDict["not_cleared_count"]);
        // The three achievement fields share one enum type, and each is converted without a
        // defined-member check.
        result.ScoreAchievement = (Penguin.DM.Dbapi.LiveAchievementStage)System.Enum.ToObject(typeof(Penguin.DM.Dbapi.LiveAchievementStage), (Int64)jsonDict["score_achievement"]);
        result.ComboAchievement = (Penguin.DM.Dbapi.LiveAchievementStage)System.Enum.ToObject(typeof(Penguin.DM.Dbapi.LiveAchievementStage), (Int64)jsonDict["combo_achievement"]);
        result.ClearAchievement = (Penguin.DM.Dbapi.LiveAchievementStage)System.Enum.ToObject(typeof(Penguin.DM.Dbapi.LiveAchievementStage), (Int64)jsonDict["clear_achievement"]);
        // Both flags must be JSON booleans, and either one missing throws KeyNotFoundException.
        result.IsFullCombo = (Boolean)jsonDict["is_full_combo"];
        result.IsPerfectCombo = (Boolean)jsonDict["is_perfect_combo"];
        return result;
    }

    /// <summary>
    /// Handles keys exactly as DeserializeUserLiveDifficulty does, but returns
    /// UserLiveDifficultyCampaign.
    /// </summary>
    private static UserLiveDifficultyCampaign DeserializeUserLiveDifficultyCampaign(Dictionary<String, object> jsonDict) {
        var result = new UserLiveDifficultyCampaign();
        result.LiveDifficultyId = (Int32)((Int64)jsonDict["live_difficulty_id"]);
        result.MaxScore = (Int32)((Int64)jsonDict["max_score"]);
        result.MaxCombo = (Int32)((Int64)jsonDict["max_combo"]);
        result.PlayCount = (Int32)((Int64)jsonDict["play_count"]);
        result.ClearCount = (Int32)((Int64)jsonDict["clear_count"]);
        result.CancelCount = (Int32)((Int64)jsonDict["cancel_count"]);
        result.NotClearedCount = (Int32)((Int64)jsonDict["not_cleared_count"]);
        result.ScoreAchievement = (Penguin.DM.Dbapi.LiveAchievementStage)System.Enum.ToObject(typeof(Penguin.DM.Dbapi.LiveAchievementStage), (Int64)jsonDict["score_achievement"]);
        result.ComboAchievement = (Penguin.DM.Dbapi.LiveAchievementStage)System.Enum.ToObject(typeof(Penguin.DM.Dbapi.LiveAchievementStage), (Int64)jsonDict["combo_achievement"]);
        result.ClearAchievement = (Penguin.DM.Dbapi.LiveAchievementStage)System.Enum.ToObject(typeof(Penguin.DM.Dbapi.LiveAchievementStage), (Int64)jsonDict["clear_achievement"]);
        result.IsFullCombo = (Boolean)jsonDict["is_full_combo"];
        result.IsPerfectCombo = (Boolean)jsonDict["is_perfect_combo"];
        return result;
    }

    /// <summary>
    /// Handles keys exactly as DeserializeUserLiveDifficulty does, but returns
    /// UserLiveDifficultyEventMarathon.
    /// </summary>
    private static UserLiveDifficultyEventMarathon DeserializeUserLiveDifficultyEventMarathon(Dictionary<String, object> jsonDict) {
        var result = new UserLiveDifficultyEventMarathon();
        result.LiveDifficultyId = (Int32)((Int64)jsonDict["live_difficulty_id"]);
        result.MaxScore = (Int32)((Int64)jsonDict["max_score"]);
        result.MaxCombo = (Int32)((Int64)jsonDict["max_combo"]);
        result.PlayCount = (Int32)((Int64)jsonDict["play_count"]);
        result.ClearCount = (Int32)((Int64)jsonDict["clear_count"]);
        result.CancelCount = (Int32)((Int64)jsonDict["cancel_count"]);
        result.NotClearedCount = (Int32)((Int64)jsonDict["not_cleared_count"]);
        result.ScoreAchievement = (Penguin.DM.Dbapi.LiveAchievementStage)System.Enum.ToObject(typeof(Penguin.DM.Dbapi.LiveAchievementStage), (Int64)jsonDict["score_achievement"]);
        result.ComboAchievement = (Penguin.DM.Dbapi.LiveAchievementStage)System.Enum.ToObject(typeof(Penguin.DM.Dbapi.LiveAchievementStage), (Int64)jsonDict["combo_achievement"]);
        result.ClearAchievement = (Penguin.DM.Dbapi.LiveAchievementStage)System.Enum.ToObject(typeof(Penguin.DM.Dbapi.LiveAchievementStage), (Int64)jsonDict["clear_achievement"]);
        result.IsFullCombo = (Boolean)jsonDict["is_full_combo"];
        result.IsPerfectCombo = (Boolean)jsonDict["is_perfect_combo"];
        return result;
    }

    /// <summary>
    /// Handles keys exactly as DeserializeUserLiveDifficulty does, but returns
    /// UserLiveDifficultyPermanent.
    /// </summary>
    private static UserLiveDifficultyPermanent DeserializeUserLiveDifficultyPermanent(Dictionary<String, object> jsonDict) {
        var result = new UserLiveDifficultyPermanent();
        result.LiveDifficultyId = (Int32)((Int64)jsonDict["live_difficulty_id"]);
        result.MaxScore = (Int32)((Int64)jsonDict["max_score"]);
        result.MaxCombo = (Int32)((Int64)jsonDict["max_combo"]);
        result.PlayCount = (Int32)((Int64)jsonDict["play_count"]);
        result.ClearCount = (Int32)((Int64)jsonDict["clear_count"]);
        result.CancelCount = (Int32)((Int64)jsonDict["cancel_count"]);
        result.NotClearedCount = (Int32)((Int64)jsonDict["not_cleared_count"]);
        result.ScoreAchievement = (Penguin.DM.Dbapi.LiveAchievementStage)System.Enum.ToObject(typeof(Penguin.DM.Dbapi.LiveAchievementStage), (Int64)jsonDict["score_achievement"]);
        result.ComboAchievement = (Penguin.DM.Dbapi.LiveAchievementStage)System.Enum.ToObject(typeof(Penguin.DM.Dbapi.LiveAchievementStage), (Int64)jsonDict["combo_achievement"]);
        result.ClearAchievement = (Penguin.DM.Dbapi.LiveAchievementStage)System.Enum.ToObject(typeof(Penguin.DM.Dbapi.LiveAchievementStage), (Int64)jsonDict["clear_achievement"]);
        result.IsFullCombo = (Boolean)jsonDict["is_full_combo"];
        result.IsPerfectCombo = (Boolean)jsonDict["is_perfect_combo"];
        return result;
    }

    /// <summary>
    /// Element deserializer for user_difficulty_summary_list. live_difficulty is mapped to the same
    /// enum type as Difficulty in DeserializeUserEventMarathon.
    /// </summary>
    private static UserLiveDifficultySummaryLite DeserializeUserLiveDifficultySummaryLite(Dictionary<String, object> jsonDict) {
        var result = new UserLiveDifficultySummaryLite();
        result.LiveDifficulty = (Penguin.DM.Dbapi.LiveDifficulty)System.Enum.ToObject(typeof(Penguin.DM.Dbapi.LiveDifficulty), (Int64)jsonDict["live_difficulty"]);
        result.FullPerfectCount = (Int32)((Int64)jsonDict["full_perfect_count"]);
        result.FullComboCount = (Int32)((Int64)jsonDict["full_combo_count"]);
        result.ClearKindsCount = (Int32)((Int64)jsonDict["clear_kinds_count"]);
        return result;
    }

    /// <summary>
    /// medal_type goes through Enum.ToObject, and amount is narrowed to Int32.
    /// </summary>
    private static UserMedal DeserializeUserMedal(Dictionary<String, object> jsonDict) {
        var result = new UserMedal();
        result.MedalType = (Penguin.DM.Dbapi.MedalType)System.Enum.ToObject(typeof(Penguin.DM.Dbapi.MedalType), (Int64)jsonDict["medal_type"]);
        result.Amount = (Int32)((Int64)jsonDict["amount"]);
        return result;
    }

    /// <summary>
    /// mission is converted to its enum type without a range check, and stage is narrowed to Int32;
    /// both keys are required.
    /// </summary>
    private static UserMission DeserializeUserMission(Dictionary<String, object> jsonDict) {
        var result = new UserMission();
        result.Mission = (Penguin.DM.Dbapi.Mission)System.Enum.ToObject(typeof(Penguin.DM.Dbapi.Mission), (Int64)jsonDict["mission"]);
        result.Stage = (Int32)((Int64)jsonDict["stage"]);
        return result;
    }
  }
}
