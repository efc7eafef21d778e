/*
 * Converts parsed JSON objects, held as string-keyed dictionaries of boxed values, into typed
 * user, response and voice-condition objects. Each private static method creates a fresh instance
 * and fills its properties from snake_case keys. Nested objects and collections go to sibling
 * Deserialize methods, so a user_model payload flows from DeserializeUserModelResponse into
 * DeserializeUserModel and on into DeserializeUserStatus and the per-entry methods. Fields read
 * through TryGetValue carry a null result onto the property, while fields read with the dictionary
 * indexer are required and throw KeyNotFoundException when the key is absent. Numbers must arrive
 * boxed as long and flags boxed as bool, since every cast here is an exact unboxing.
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
        /// Builds the aggregate user snapshot from one optional status object and eighteen keyed
        /// collections. Each collection arrives as a List&lt;object&gt; and goes to ToDict with a
        /// key converter and a value converter. Sixteen collections use int keys, and two use enum
        /// keys. The assignments do not depend on each other, so their order can change freely.
        /// </summary>
        private static UserModel DeserializeUserModel(System.Collections.Generic.Dictionary<string, object> jsonDict) 
        {
            UserModel userModel = new UserModel();

            // An explicit cast of a non-dictionary value throws InvalidCastException. A null
            // result skips DeserializeUserStatus and leaves the property null.
            System.Collections.Generic.Dictionary<string, object> @UserStatus = (System.Collections.Generic.Dictionary<string, object>)TryGetValue(jsonDict, "user_status");
            userModel.@UserStatus = @UserStatus != null ? DeserializeUserStatus(@UserStatus) : null;

            System.Collections.Generic.List<object> @UserCardById = (System.Collections.Generic.List<object>)TryGetValue(jsonDict, "user_card_by_id");
            // The key converter unboxes to long first and then narrows, because a boxed long
            // cannot be unboxed directly as int. For example, a boxed 42L becomes 42. In the
            // default unchecked context, a key above int.MaxValue wraps instead of throwing. The
            // value converter keeps null entries as null instead of deserializing them.
            userModel.@UserCardById = ToDict<int, UserCard>(@UserCardById, (k) => { return ((int)(long)k); }, (v) => { return v != null ? DeserializeUserCard((System.Collections.Generic.Dictionary<string, object>)v) : null; });

            System.Collections.Generic.List<object> @UserCardUniqueByCardId = (System.Collections.Generic.List<object>)TryGetValue(jsonDict, "user_card_unique_by_card_id");
            userModel.@UserCardUniqueByCardId = ToDict<int, UserCardUnique>(@UserCardUniqueByCardId, (k) => { return ((int)(long)k); }, (v) => { return v != null ? DeserializeUserCardUnique((System.Collections.Generic.Dictionary<string, object>)v) : null; });

            System.Collections.Generic.List<object> @UserContentUnlockItemById = (System.Collections.Generic.List<object>)TryGetValue(jsonDict, "user_content_unlock_item_by_id");
            userModel.@UserContentUnlockItemById = ToDict<int, UserContentUnlockItem>(@UserContentUnlockItemById, (k) => { return ((int)(long)k); }, (v) => { return v != null ? DeserializeUserContentUnlockItem((System.Collections.Generic.Dictionary<string, object>)v) : null; });

            System.Collections.Generic.List<object> @UserCardExpItemById = (System.Collections.Generic.List<object>)TryGetValue(jsonDict, "user_card_exp_item_by_id");
            userModel.@UserCardExpItemById = ToDict<int, UserCardExpItem>(@UserCardExpItemById, (k) => { return ((int)(long)k); }, (v) => { return v != null ? DeserializeUserCardExpItem((System.Collections.Generic.Dictionary<string, object>)v) : null; });

            System.Collections.Generic.List<object> @UserDeckById = (System.Collections.Generic.List<object>)TryGetValue(jsonDict, "user_deck_by_id");
            userModel.@UserDeckById = ToDict<int, UserDeck>(@UserDeckById, (k) => { return ((int)(long)k); }, (v) => { return v != null ? DeserializeUserDeck((System.Collections.Generic.Dictionary<string, object>)v) : null; });

            System.Collections.Generic.List<object> @UserIdolByIdolId = (System.Collections.Generic.List<object>)TryGetValue(jsonDict, "user_idol_by_idol_id");
            userModel.@UserIdolByIdolId = ToDict<int, UserIdol>(@UserIdolByIdolId, (k) => { return ((int)(long)k); }, (v) => { return v != null ? DeserializeUserIdol((System.Collections.Generic.Dictionary<string, object>)v) : null; });

            System.Collections.Generic.List<object> @UserIdolFriendshipById = (System.Collections.Generic.List<object>)TryGetValue(jsonDict, "user_idol_friendship_by_id");
            userModel.@UserIdolFriendshipById = ToDict<int, UserIdolFriendship>(@UserIdolFriendshipById, (k) => { return ((int)(long)k); }, (v) => { return v != null ? DeserializeUserIdolFriendship((System.Collections.Generic.Dictionary<string, object>)v) : null; });

            System.Collections.Generic.List<object> @UserStoryMainPartById = (System.Collections.Generic.List<object>)TryGetValue(jsonDict, "user_story_main_part_by_id");
            userModel.@UserStoryMainPartById = ToDict<int, UserStoryMainPart>(@UserStoryMainPartById, (k) => { return ((int)(long)k); }, (v) => { return v != null ? DeserializeUserStoryMainPart((System.Collections.Generic.Dictionary<string, object>)v) : null; });

            System.Collections.Generic.List<object> @UserStorySideById = (System.Collections.Generic.List<object>)TryGetValue(jsonDict, "user_story_side_by_id");
            userModel.@UserStorySideById = ToDict<int, UserStorySide>(@UserStorySideById, (k) => { return ((int)(long)k); }, (v) => { return v != null ? DeserializeUserStorySide((System.Collections.Generic.Dictionary<string, object>)v) : null; });

            System.Collections.Generic.List<object> @UserStoryEventMarathonById = (System.Collections.Generic.List<object>)TryGetValue(jsonDict, "user_story_event_marathon_by_id");
            userModel.@UserStoryEventMarathonById = ToDict<int, UserStoryEventMarathon>(@UserStoryEventMarathonById, (k) => { return ((int)(long)k); }, (v) => { return v != null ? DeserializeUserStoryEventMarathon((System.Collections.Generic.Dictionary<string, object>)v) : null; });

            System.Collections.Generic.List<object> @UserLiveDifficultyPermanentById = (System.Collections.Generic.List<object>)TryGetValue(jsonDict, "user_live_difficulty_permanent_by_id");
            userModel.@UserLiveDifficultyPermanentById = ToDict<int, UserLiveDifficultyPermanent>(@UserLiveDifficultyPermanentById, (k) => { return ((int)(long)k); }, (v) => { return v != null ? DeserializeUserLiveDifficultyPermanent((System.Collections.Generic.Dictionary<string, object>)v) : null; });

            System.Collections.Generic.List<object> @UserLiveDifficultyCampaignById = (System.Collections.Generic.List<object>)TryGetValue(jsonDict, "user_live_difficulty_campaign_by_id");
            userModel.@UserLiveDifficultyCampaignById = ToDict<int, UserLiveDifficultyCampaign>(@UserLiveDifficultyCampaignById, (k) => { return ((int)(long)k); }, (v) => { return v != null ? DeserializeUserLiveDifficultyCampaign((System.Collections.Generic.Dictionary<string, object>)v) : null; });

            System.Collections.Generic.List<object> @UserLiveDifficultyEventMarathonById = (System.Collections.Generic.List<object>)TryGetValue(jsonDict, "user_live_difficulty_event_marathon_by_id");
            userModel.@UserLiveDifficultyEventMarathonById = ToDict<int, UserLiveDifficultyEventMarathon>(@UserLiveDifficultyEventMarathonById, (k) => { return ((int)(long)k); }, (v) => { return v != null ? DeserializeUserLiveDifficultyEventMarathon((System.Collections.Generic.Dictionary<string, object>)v) : null; });

            System.Collections.Generic.List<object> @UserBackgroundImageById = (System.Collections.Generic.List<object>)TryGetValue(jsonDict, "user_background_image_by_id");
            userModel.@UserBackgroundImageById = ToDict<int, UserBackgroundImage>(@UserBackgroundImageById, (k) => { return ((int)(long)k); }, (v) => { return v != null ? DeserializeUserBackgroundImage((System.Collections.Generic.Dictionary<string, object>)v) : null; });

            System.Collections.Generic.List<object> @UserGachaPointById = (System.Collections.Generic.List<object>)TryGetValue(jsonDict, "user_gacha_point_by_id");
            userModel.@UserGachaPointById = ToDict<int, UserGachaPoint>(@UserGachaPointById, (k) => { return ((int)(long)k); }, (v) => { return v != null ? DeserializeUserGachaPoint((System.Collections.Generic.Dictionary<string, object>)v) : null; });

            System.Collections.Generic.List<object> @UserMedalByType = (System.Collections.Generic.List<object>)TryGetValue(jsonDict, "user_medal_by_type");
            // Medal keys are converted with Enum.ToObject, which performs no range check. A key of
            // 99 therefore becomes (MedalType)99 even if no such member is declared.
            userModel.@UserMedalByType = ToDict<MedalType, UserMedal>(@UserMedalByType, (k) => { return ((MedalType)System.Enum.ToObject(typeof(MedalType), (long)k)); }, (v) => { return v != null ? DeserializeUserMedal((System.Collections.Generic.Dictionary<string, object>)v) : null; });

            System.Collections.Generic.List<object> @UserEventMarathonById = (System.Collections.Generic.List<object>)TryGetValue(jsonDict, "user_event_marathon_by_id");
            userModel.@UserEventMarathonById = ToDict<int, UserEventMarathon>(@UserEventMarathonById, (k) => { return ((int)(long)k); }, (v) => { return v != null ? DeserializeUserEventMarathon((System.Collections.Generic.Dictionary<string, object>)v) : null; });

            System.Collections.Generic.List<object> @UserMissionByMission = (System.Collections.Generic.List<object>)TryGetValue(jsonDict, "user_mission_by_mission");
            // Mission keys follow the same Enum.ToObject path as the medal keys, so numbers
            // outside the declared Mission members pass through as raw enum values.
            userModel.@UserMissionByMission = ToDict<Mission, UserMission>(@UserMissionByMission, (k) => { return ((Mission)System.Enum.ToObject(typeof(Mission), (long)k)); }, (v) => { return v != null ? DeserializeUserMission((System.Collections.Generic.Dictionary<string, object>)v) : null; });

            return userModel;
        }
        /// <summary>
        /// This is the outer wrapper for a user payload. A missing or null user_model leaves
        /// UserModel null and does not throw, so callers must check the property before using it.
        /// </summary>
        private static UserModelResponse DeserializeUserModelResponse(System.Collections.Generic.Dictionary<string, object> jsonDict) 
        {
            UserModelResponse userModelResponse = new UserModelResponse();

            System.Collections.Generic.Dictionary<string, object> @UserModel = (System.Collections.Generic.Dictionary<string, object>)TryGetValue(jsonDict, "user_model");
            userModelResponse.@UserModel = @UserModel != null ? DeserializeUserModel(@UserModel) : null;

            return userModelResponse;
        }
        /// <summary>
        /// Reads only error_key. Casting a null object to string gives null, and a non-string value
        /// throws InvalidCastException.
        /// </summary>
        private static UserRecoverableExceptionResponse DeserializeUserRecoverableExceptionResponse(System.Collections.Generic.Dictionary<string, object> jsonDict) 
        {
            UserRecoverableExceptionResponse userRecoverableExceptionResponse = new UserRecoverableExceptionResponse();

            userRecoverableExceptionResponse.@ErrorKey =  (string)TryGetValue(jsonDict, "error_key");
            return userRecoverableExceptionResponse;
        }
        /// <summary>
        /// Search results are kept as an array rather than a keyed dictionary, because the list is
        /// projected element by element.
        /// </summary>
        private static UserSearchResponse DeserializeUserSearchResponse(System.Collections.Generic.Dictionary<string, object> jsonDict) 
        {
            UserSearchResponse userSearchResponse = new UserSearchResponse();

            System.Collections.Generic.List<object> @UserSearchList = (System.Collections.Generic.List<object>)TryGetValue(jsonDict, "user_search_list");
            // Select followed by ToArray keeps the JSON order. Each non-null element is
            // deserialized by DeserializeOtherUser, and null elements stay null in the array. A
            // null list gives a null array, not an empty one. For example, [a, null, b] becomes a
            // three-slot array with null in the middle.
            userSearchResponse.@UserSearchList = @UserSearchList != null ? @UserSearchList.Select(m => m != null ? DeserializeOtherUser((System.Collections.Generic.Dictionary<string, object>)m) : null).ToArray() : null;

            return userSearchResponse;
        }
        /// <summary>
        /// Required counters, timestamps and flags are read with the indexer. If such a key is
        /// present but holds JSON null, unboxing the null object throws NullReferenceException
        /// instead of KeyNotFoundException. Names, message, birth date, favorite idol and device
        /// token are optional.
        /// </summary>
        private static UserStatus DeserializeUserStatus(System.Collections.Generic.Dictionary<string, object> jsonDict) 
        {
            UserStatus userStatus = new UserStatus();

            userStatus.@Name =  (string)TryGetValue(jsonDict, "name");

            userStatus.@Message =  (string)TryGetValue(jsonDict, "message");

            // Each of the three coin balances is unboxed and narrowed separately. Any one of them
            // missing aborts the whole status.
            userStatus.@FreeSnsCoin = (int)((long)jsonDict["free_sns_coin"]);

            userStatus.@AppleSnsCoin = (int)((long)jsonDict["apple_sns_coin"]);

            userStatus.@GoogleSnsCoin = (int)((long)jsonDict["google_sns_coin"]);

            // Casting a null object to long? gives null, and casting a boxed long gives its value,
            // which is then narrowed. For example, 7L becomes 7, and a missing birth_month stays
            // null.
            long? @BirthMonth1 = (long?)TryGetValue(jsonDict, "birth_month");
            userStatus.@BirthMonth = @BirthMonth1.HasValue ? (int?)(int)(@BirthMonth1.Value) : (int?)null ;

            long? @BirthDay1 = (long?)TryGetValue(jsonDict, "birth_day");
            userStatus.@BirthDay = @BirthDay1.HasValue ? (int?)(int)(@BirthDay1.Value) : (int?)null ;

            userStatus.@Level = (int)((long)jsonDict["level"]);

            userStatus.@Exp = (int)((long)jsonDict["exp"]);

            userStatus.@CardCase = (int)((long)jsonDict["card_case"]);

            // Timestamp-like fields keep the full long. The counters beside them are narrowed to
            // int.
            userStatus.@LivePointFullAt = (long)jsonDict["live_point_full_at"];

            userStatus.@LivePointBroken = (int)((long)jsonDict["live_point_broken"]);

            userStatus.@MainDeckId = (int)((long)jsonDict["main_deck_id"]);

            // The favorite idol is optional. A null result gives a null int? instead of zero, so
            // callers can tell whether a favorite is set.
            long? @FavoriteIdolId1 = (long?)TryGetValue(jsonDict, "favorite_idol_id");
            userStatus.@FavoriteIdolId = @FavoriteIdolId1.HasValue ? (int?)(int)(@FavoriteIdolId1.Value) : (int?)null ;

            userStatus.@LastloginDaysCountAt = (long)jsonDict["lastlogin_days_count_at"];

            // The tutorial step is converted with Enum.ToObject, which accepts any number. A value
            // with no declared member still converts.
            userStatus.@TutorialStep = (TutorialStep)System.Enum.ToObject(typeof(TutorialStep), (long)jsonDict["tutorial_step"]);

            userStatus.@TutorialEndAt = (long)jsonDict["tutorial_end_at"];

            userStatus.@LastLoveSentAt = (long)jsonDict["last_love_sent_at"];

            userStatus.@SentLoveCount = (int)((long)jsonDict["sent_love_count"]);

            userStatus.@StoryMainPoint = (int)((long)jsonDict["story_main_point"]);

            userStatus.@StoryEventPoint = (int)((long)jsonDict["story_event_point"]);

            userStatus.@LoginDays = (int)((long)jsonDict["login_days"]);

            userStatus.@DeviceToken =  (string)TryGetValue(jsonDict, "device_token");

            userStatus.@TermsOfUseVersion = (int)((long)jsonDict["terms_of_use_version"]);

            userStatus.@LastGachaFetchedAt = (long)jsonDict["last_gacha_fetched_at"];

            // Flags must arrive boxed as bool. A numeric 0 or 1 in the JSON would throw
            // InvalidCastException at this unboxing.
            userStatus.@TutorialMainPlayGacha = (bool)jsonDict["tutorial_main_play_gacha"];

            userStatus.@TutorialMainPlayCardLevelUp = (bool)jsonDict["tutorial_main_play_card_level_up"];

            userStatus.@CanReadGuideSceneFirstEScore = (bool)jsonDict["can_read_guide_scene_first_e_score"];

            userStatus.@BeginnerMissionIdolTouchZoomIsClear = (bool)jsonDict["beginner_mission_idol_touch_zoom_is_clear"];

            userStatus.@BeginnerMissionIsClear = (bool)jsonDict["beginner_mission_is_clear"];

            // The four link counts are required ints read the same way as the other counters.
            userStatus.@GameCenterLinkCount = (int)((long)jsonDict["game_center_link_count"]);

            userStatus.@GooglePlayLinkCount = (int)((long)jsonDict["google_play_link_count"]);

            userStatus.@TwitterLinkCount = (int)((long)jsonDict["twitter_link_count"]);

            userStatus.@RennotoIdLinkCount = (int)((long)jsonDict["rennoto_id_link_count"]);

            return userStatus;
        }
        /// <summary>
        /// read_at is optional here and keeps its full long value, unlike the required read_at in
        /// DeserializeUserStorySide.
        /// </summary>
        private static UserStoryEventMarathon DeserializeUserStoryEventMarathon(System.Collections.Generic.Dictionary<string, object> jsonDict) 
        {
            UserStoryEventMarathon userStoryEventMarathon = new UserStoryEventMarathon();

            userStoryEventMarathon.@ReadAt =  (long?)TryGetValue(jsonDict, "read_at");
            return userStoryEventMarathon;
        }
        /// <summary>
        /// new_episode_no is required, while read_episode_no may be null. A null read episode is
        /// kept distinct from episode zero.
        /// </summary>
        private static UserStoryMainPart DeserializeUserStoryMainPart(System.Collections.Generic.Dictionary<string, object> jsonDict) 
        {
            UserStoryMainPart userStoryMainPart = new UserStoryMainPart();

            userStoryMainPart.@NewEpisodeNo = (int)((long)jsonDict["new_episode_no"]);

            long? @ReadEpisodeNo1 = (long?)TryGetValue(jsonDict, "read_episode_no");
            userStoryMainPart.@ReadEpisodeNo = @ReadEpisodeNo1.HasValue ? (int?)(int)(@ReadEpisodeNo1.Value) : (int?)null ;
            return userStoryMainPart;
        }
        /// <summary>
        /// read_at is required here, so a missing key or a null value throws during unboxing.
        /// </summary>
        private static UserStorySide DeserializeUserStorySide(System.Collections.Generic.Dictionary<string, object> jsonDict) 
        {
            UserStorySide userStorySide = new UserStorySide();

            userStorySide.@ReadAt = (long)jsonDict["read_at"];
            return userStorySide;
        }
        /// <summary>
        /// All four flags are required. A payload missing any one of them throws before the object
        /// is returned, so a partly filled flag set never comes out of this method.
        /// </summary>
        private static VerifyIdFlag DeserializeVerifyIdFlag(System.Collections.Generic.Dictionary<string, object> jsonDict) 
        {
            VerifyIdFlag verifyIdFlag = new VerifyIdFlag();

            verifyIdFlag.@IsCloseFlag = (bool)jsonDict["is_close_flag"];

            verifyIdFlag.@IsVerifyed = (bool)jsonDict["is_verifyed"];

            verifyIdFlag.@IsVerifyOpened = (bool)jsonDict["is_verify_opened"];

            verifyIdFlag.@IsLinked = (bool)jsonDict["is_linked"];
            return verifyIdFlag;
        }
        /// <summary>
        /// No keys are read, so any input, including an empty dictionary, gives a
        /// default-constructed response.
        /// </summary>
        private static VerifyMobileResponse DeserializeVerifyMobileResponse(System.Collections.Generic.Dictionary<string, object> jsonDict) 
        {
            VerifyMobileResponse verifyMobileResponse = new VerifyMobileResponse();
            return verifyMobileResponse;
        }
        /// <summary>
        /// Like the mobile verification response, this reads nothing from the dictionary and
        /// returns a new default instance.
        /// </summary>
        private static VerifyUserIdentityResponse DeserializeVerifyUserIdentityResponse(System.Collections.Generic.Dictionary<string, object> jsonDict) 
        {
            VerifyUserIdentityResponse verifyUserIdentityResponse = new VerifyUserIdentityResponse();
            return verifyUserIdentityResponse;
        }
        /// <summary>
        /// The single is_active flag is required and must be boxed as bool.
        /// </summary>
        private static VerifyUserIsActiveResponse DeserializeVerifyUserIsActiveResponse(System.Collections.Generic.Dictionary<string, object> jsonDict) 
        {
            VerifyUserIsActiveResponse verifyUserIsActiveResponse = new VerifyUserIsActiveResponse();

            verifyUserIsActiveResponse.@IsActive = (bool)jsonDict["is_active"];
            return verifyUserIsActiveResponse;
        }
        /// <summary>
        /// The name is optional and may be null. The amount is required and narrowed to int, so an
        /// amount above int.MaxValue wraps in an unchecked context.
        /// </summary>
        private static VirtualMoneyHistoryItem DeserializeVirtualMoneyHistoryItem(System.Collections.Generic.Dictionary<string, object> jsonDict) 
        {
            VirtualMoneyHistoryItem virtualMoneyHistoryItem = new VirtualMoneyHistoryItem();

            virtualMoneyHistoryItem.@Name =  (string)TryGetValue(jsonDict, "name");

            virtualMoneyHistoryItem.@Amount = (int)((long)jsonDict["amount"]);
            return virtualMoneyHistoryItem;
        }
        /// <summary>
        /// Both idol ids and the priority are required ints. The voice motion id and love level
        /// stage are optional and may be null.
        /// </summary>
        private static VoiceConditionIdolBirthday DeserializeVoiceConditionIdolBirthday(System.Collections.Generic.Dictionary<string, object> jsonDict) 
        {
            VoiceConditionIdolBirthday voiceConditionIdolBirthday = new VoiceConditionIdolBirthday();

            voiceConditionIdolBirthday.@FromIdolId = (int)((long)jsonDict["from_idol_id"]);

            voiceConditionIdolBirthday.@ToIdolId = (int)((long)jsonDict["to_idol_id"]);

            voiceConditionIdolBirthday.@VoiceMotionId =  (string)TryGetValue(jsonDict, "voice_motion_id");

            voiceConditionIdolBirthday.@Priority = (int)((long)jsonDict["priority"]);

            // A null love_level_stage stays null instead of defaulting to zero.
            long? @LoveLevelStage1 = (long?)TryGetValue(jsonDict, "love_level_stage");
            voiceConditionIdolBirthday.@LoveLevelStage = @LoveLevelStage1.HasValue ? (int?)(int)(@LoveLevelStage1.Value) : (int?)null ;
            return voiceConditionIdolBirthday;
        }
        /// <summary>
        /// The same optional voice motion id and love level stage appear here, plus a required
        /// once_day flag and an end timestamp.
        /// </summary>
        private static VoiceConditionPeriod DeserializeVoiceConditionPeriod(System.Collections.Generic.Dictionary<string, object> jsonDict) 
        {
            VoiceConditionPeriod voiceConditionPeriod = new VoiceConditionPeriod();

            voiceConditionPeriod.@VoiceMotionId =  (string)TryGetValue(jsonDict, "voice_motion_id");

            voiceConditionPeriod.@Priority = (int)((long)jsonDict["priority"]);

            long? @LoveLevelStage1 = (long?)TryGetValue(jsonDict, "love_level_stage");
            voiceConditionPeriod.@LoveLevelStage = @LoveLevelStage1.HasValue ? (int?)(int)(@LoveLevelStage1.Value) : (int?)null ;

            voiceConditionPeriod.@OnceDay = (bool)jsonDict["once_day"];

            // end_at is required and kept as a full long without narrowing.
            voiceConditionPeriod.@EndAt = (long)jsonDict["end_at"];
            return voiceConditionPeriod;
        }

    }
}
