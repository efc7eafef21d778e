/*
 * Turns parsed JSON objects, held as Dictionary<string, object> trees, into typed response and
 * model objects for gacha, account, purchase and live-event data. Each method reads one object's
 * keys and fills an instance of the matching type. Nested objects and lists go to the sibling
 * Deserialize methods, so one top-level call walks the whole tree depth first. Required scalars
 * come straight from the indexer and are unboxed, while optional values, strings and nested
 * objects come from TryGetValue and may end up null. No state is shared between methods, so they
 * can be called in any order.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using SelmeVel.Structure;
using Penguin.DM.Dbapi;

namespace SelmeVel
{
    public static partial class Serialization
    {
        /// <summary>
        /// The indexer lookups throw KeyNotFoundException when card_master_id or created_at is
        /// missing, and the unbox throws InvalidCastException unless the boxed value is exactly a
        /// long; a boxed int or double does not unbox to long. Missing gacha_name only gives a null
        /// GachaName if TryGetValue returns null for it.
        /// </summary>
        static GachaHistoryItem DeserializeGachaHistoryItem(Dictionary<string, object> jsonDict)
        {
            return new GachaHistoryItem
            {
                GachaName = (string)TryGetValue(jsonDict, "gacha_name"),
                CardMasterId = (int)(long)jsonDict["card_master_id"],
                CreatedAt = (long)jsonDict["created_at"],
            };
        }

        /// <summary>
        /// Enum.ToObject accepts any number, so a limit_type of 2 becomes the GachaLimitType with
        /// underlying value 2 whether or not that value is a named member. Count and RemainingCount
        /// are narrowed from long to int, and in an unchecked context a value such as 3000000000
        /// wraps to -1294967296.
        /// </summary>
        static GachaLimit DeserializeGachaLimit(Dictionary<string, object> jsonDict)
        {
            return new GachaLimit
            {
                LimitType = (GachaLimitType)Enum.ToObject(typeof(GachaLimitType), (long)jsonDict["limit_type"]),
                Count = (int)(long)jsonDict["count"],
                RemainingCount = (int)(long)jsonDict["remaining_count"],
            };
        }

        /// <summary>
        /// A null gacha_group_list or user_model leaves the matching property null rather than an
        /// empty list or a default model. Inside the list, null entries stay null at the same
        /// index, order is kept, and each other entry must be a Dictionary&lt;string, object&gt; or
        /// the cast throws.
        /// </summary>
        static GachaListResponse DeserializeGachaListResponse(Dictionary<string, object> jsonDict)
        {
            var gachaGroupList = (List<object>)TryGetValue(jsonDict, "gacha_group_list");
            var userModel = (Dictionary<string, object>)TryGetValue(jsonDict, "user_model");
            return new GachaListResponse
            {
                GachaGroupList = gachaGroupList != null ? gachaGroupList.Select(n => n == null ? null : DeserializeGachaGroup((Dictionary<string, object>)n)).ToList() : null,
                UserModel = userModel != null ? DeserializeUserModel(userModel) : null,
            };
        }

        /// <summary>
        /// is_loop is unboxed as a non-nullable bool, so a missing key throws KeyNotFoundException
        /// and a JSON null throws NullReferenceException during unboxing.
        /// </summary>
        static GachaMovie DeserializeGachaMovie(Dictionary<string, object> jsonDict)
        {
            return new GachaMovie
            {
                MovieAssetPath = (string)TryGetValue(jsonDict, "movie_asset_path"),
                IsLoop = (bool)jsonDict["is_loop"],
                SoundCue = (string)TryGetValue(jsonDict, "sound_cue"),
            };
        }

        /// <summary>
        /// pay_type is required, while pay_id goes through long? first, so a null result gives a
        /// null PayId and a number is narrowed to int.
        /// </summary>
        static GachaPay DeserializeGachaPay(Dictionary<string, object> jsonDict)
        {
            return new GachaPay
            {
                PayType = (PayType)Enum.ToObject(typeof(PayType), (long)jsonDict["pay_type"]),
                PayId = (int?)(long?)TryGetValue(jsonDict, "pay_id"),
            };
        }

        /// <summary>
        /// Rate stays as the raw string from the JSON; no numeric parsing happens here, so any
        /// format the server sends reaches the model unchanged.
        /// </summary>
        static GachaRarity DeserializeGachaRarity(Dictionary<string, object> jsonDict)
        {
            return new GachaRarity
            {
                Rarity = (CardRarity)Enum.ToObject(typeof(CardRarity), (long)jsonDict["rarity"]),
                Rate = (string)TryGetValue(jsonDict, "rate"),
            };
        }

        /// <summary>
        /// Both keys are required; either one missing or of the wrong boxed type makes the whole
        /// call throw.
        /// </summary>
        static GachaSelectIdol DeserializeGachaSelectIdol(Dictionary<string, object> jsonDict)
        {
            return new GachaSelectIdol
            {
                IdolId = (int)(long)jsonDict["idol_id"],
                IsActive = (bool)jsonDict["is_active"],
            };
        }

        /// <summary>
        /// Most fields here are strings or a list and may come back null; is_show_time_limit is the
        /// only value that must be present.
        /// </summary>
        static GachaVisual DeserializeGachaVisual(Dictionary<string, object> jsonDict)
        {
            var gachaMovieList = (List<object>)TryGetValue(jsonDict, "gacha_movie_list");
            return new GachaVisual
            {
                Name = (string)TryGetValue(jsonDict, "name"),
                TabOnImageAssetPath = (string)TryGetValue(jsonDict, "tab_on_image_asset_path"),
                TabOffImageAssetPath = (string)TryGetValue(jsonDict, "tab_off_image_asset_path"),
                MainImageAssetPath = (string)TryGetValue(jsonDict, "main_image_asset_path"),
                GachaMovieList = gachaMovieList != null ? gachaMovieList.Select(n => n == null ? null : DeserializeGachaMovie((Dictionary<string, object>)n)).ToList() : null,
                IsShowTimeLimit = (bool)jsonDict["is_show_time_limit"],
                StoryBannerAssetPath = (string)TryGetValue(jsonDict, "story_banner_asset_path"),
                StoryDescription = (string)TryGetValue(jsonDict, "story_description"),
                StoryBackgroundAssetPath = (string)TryGetValue(jsonDict, "story_background_asset_path"),
                StoryAlignment = (TextHorizontalAlignment?)(long?)TryGetValue(jsonDict, "story_alignment"),
            };
        }

        /// <summary>
        /// Only unwraps the data object; a null data leaves Data null instead of throwing.
        /// </summary>
        static GetGameServiceDataResponse DeserializeGetGameServiceDataResponse(Dictionary<string, object> jsonDict)
        {
            var data = (Dictionary<string, object>)TryGetValue(jsonDict, "data");
            return new GetGameServiceDataResponse
            {
                Data = data != null ? DeserializeGetGameServiceDataResponseData(data) : null,
            };
        }

        /// <summary>
        /// user_id, rank, last_login_at and both coin counts are required, while authorization_key
        /// and name may be null. last_login_at stays a long; the other numbers are narrowed to int.
        /// </summary>
        static GetGameServiceDataResponseData DeserializeGetGameServiceDataResponseData(Dictionary<string, object> jsonDict)
        {
            return new GetGameServiceDataResponseData
            {
                UserId = (int)(long)jsonDict["user_id"],
                AuthorizationKey = (string)TryGetValue(jsonDict, "authorization_key"),
                Name = (string)TryGetValue(jsonDict, "name"),
                Rank = (int)(long)jsonDict["rank"],
                LastLoginAt = (long)jsonDict["last_login_at"],
                FreeSnsCoin = (int)(long)jsonDict["free_sns_coin"],
                PaymentSnsCoin = (int)(long)jsonDict["payment_sns_coin"],
            };
        }

        static GetHelpDetailResponse DeserializeGetHelpDetailResponse(Dictionary<string, object> jsonDict)
        {
            return new GetHelpDetailResponse
            {
                Detail = (string)TryGetValue(jsonDict, "detail"),
            };
        }

        /// <summary>
        /// Reads the same seven keys with the same casts as the data object in
        /// DeserializeGetGameServiceDataResponseData, but straight from the top-level object rather
        /// than from a nested data key.
        /// </summary>
        static GetRennotoIdDataResponse DeserializeGetRennotoIdDataResponse(Dictionary<string, object> jsonDict)
        {
            return new GetRennotoIdDataResponse
            {
                UserId = (int)(long)jsonDict["user_id"],
                AuthorizationKey = (string)TryGetValue(jsonDict, "authorization_key"),
                Name = (string)TryGetValue(jsonDict, "name"),
                Rank = (int)(long)jsonDict["rank"],
                LastLoginAt = (long)jsonDict["last_login_at"],
                FreeSnsCoin = (int)(long)jsonDict["free_sns_coin"],
                PaymentSnsCoin = (int)(long)jsonDict["payment_sns_coin"],
            };
        }

        /// <summary>
        /// Each entry is cast to string, so a null entry stays null and a number or nested object
        /// in the list throws InvalidCastException.
        /// </summary>
        static GetPackUrlResponse DeserializeGetPackUrlResponse(Dictionary<string, object> jsonDict)
        {
            var urlList = (List<object>)TryGetValue(jsonDict, "url_list");
            return new GetPackUrlResponse
            {
                UrlList = urlList != null ? urlList.Select(n => (string)n).ToList() : null,
            };
        }

        /// <summary>
        /// Both values are read as strings and may be null; nothing here is required.
        /// </summary>
        static GetPayOrderResponse DeserializeGetPayOrderResponse(Dictionary<string, object> jsonDict)
        {
            return new GetPayOrderResponse
            {
                OrderId = (string)TryGetValue(jsonDict, "order_id"),
                Extension = (string)TryGetValue(jsonDict, "extension"),
            };
        }

        /// <summary>
        /// Same wrapper shape as DeserializeGetGameServiceDataResponse: a null data object leaves
        /// Data null.
        /// </summary>
        static GetTwitterDataResponse DeserializeGetTwitterDataResponse(Dictionary<string, object> jsonDict)
        {
            var data = (Dictionary<string, object>)TryGetValue(jsonDict, "data");
            return new GetTwitterDataResponse
            {
                Data = data != null ? DeserializeGetTwitterDataResponseData(data) : null,
            };
        }

        static GetTwitterDataResponseData DeserializeGetTwitterDataResponseData(Dictionary<string, object> jsonDict)
        {
            return new GetTwitterDataResponseData
            {
                UserId = (int)(long)jsonDict["user_id"],
                AuthorizationKey = (string)TryGetValue(jsonDict, "authorization_key"),
                Name = (string)TryGetValue(jsonDict, "name"),
                Rank = (int)(long)jsonDict["rank"],
                LastLoginAt = (long)jsonDict["last_login_at"],
                FreeSnsCoin = (int)(long)jsonDict["free_sns_coin"],
                PaymentSnsCoin = (int)(long)jsonDict["payment_sns_coin"],
            };
        }

        /// <summary>
        /// jsonDict is never read, so whatever is passed, null included, yields a new default
        /// instance.
        /// </summary>
        static GetVerifyCodeResponse DeserializeGetVerifyCodeResponse(Dictionary<string, object> jsonDict)
        {
            return new GetVerifyCodeResponse
            {
            };
        }

        /// <summary>
        /// Each non-null history entry goes to DeserializeVirtualMoneyHistoryItem; null entries and
        /// list order carry over unchanged.
        /// </summary>
        static GetVirtualMoneyHistoryResponse DeserializeGetVirtualMoneyHistoryResponse(Dictionary<string, object> jsonDict)
        {
            var virtualMoneyHistory = (List<object>)TryGetValue(jsonDict, "virtual_money_history");
            return new GetVirtualMoneyHistoryResponse
            {
                VirtualMoneyHistory = virtualMoneyHistory != null ? virtualMoneyHistory.Select(n => n == null ? null : DeserializeVirtualMoneyHistoryItem((Dictionary<string, object>)n)).ToList() : null,
            };
        }

        /// <summary>
        /// result_code is required and narrowed to int, while message may be null.
        /// </summary>
        static GooglePurchaseExceptionResponse DeserializeGooglePurchaseExceptionResponse(Dictionary<string, object> jsonDict)
        {
            return new GooglePurchaseExceptionResponse
            {
                ResultCode = (int)(long)jsonDict["result_code"],
                Message = (string)TryGetValue(jsonDict, "message"),
            };
        }

        /// <summary>
        /// The user model is optional here; when present it is handed to DeserializeUserModel.
        /// </summary>
        static GooglePurchaseResponse DeserializeGooglePurchaseResponse(Dictionary<string, object> jsonDict)
        {
            var userModel = (Dictionary<string, object>)TryGetValue(jsonDict, "user_model");
            return new GooglePurchaseResponse
            {
                UserModel = userModel != null ? DeserializeUserModel(userModel) : null,
            };
        }

        /// <summary>
        /// detail may be null, but created_at must be present as a boxed long.
        /// </summary>
        static HistoryItem DeserializeHistoryItem(Dictionary<string, object> jsonDict)
        {
            return new HistoryItem
            {
                Detail = (string)TryGetValue(jsonDict, "detail"),
                CreatedAt = (long)jsonDict["created_at"],
            };
        }

        static IdolBirthdayBonus DeserializeIdolBirthdayBonus(Dictionary<string, object> jsonDict)
        {
            // idol_id is read before the nested item, so a missing idol_id throws before
            // DeserializeItem runs.
            var idolId = (int)(long)jsonDict["idol_id"];
            var item = (Dictionary<string, object>)TryGetValue(jsonDict, "item");
            return new IdolBirthdayBonus
            {
                IdolId = idolId,
                Item = item != null ? DeserializeItem(item) : null,
            };
        }

        /// <summary>
        /// The one required key becomes AuthorizationCount after narrowing to int.
        /// </summary>
        static InvalidAuthCountResponse DeserializeInvalidAuthCountResponse(Dictionary<string, object> jsonDict)
        {
            return new InvalidAuthCountResponse
            {
                AuthorizationCount = (int)(long)jsonDict["authorization_count"],
            };
        }

        /// <summary>
        /// item_type and amount are required, while item_id and grade are nullable. For example
        /// {item_type: 3, amount: 10} gives ItemId and Grade null only if TryGetValue returns null
        /// for the missing keys.
        /// </summary>
        static Item DeserializeItem(Dictionary<string, object> jsonDict)
        {
            return new Item
            {
                ItemType = (ItemType)Enum.ToObject(typeof(ItemType), (long)jsonDict["item_type"]),
                ItemId = (int?)(long?)TryGetValue(jsonDict, "item_id"),
                Grade = (int?)(long?)TryGetValue(jsonDict, "grade"),
                Amount = (int)(long)jsonDict["amount"],
            };
        }

        /// <summary>
        /// total_time_online is required and narrowed from long to int.
        /// </summary>
        static KeepAliveResponse DeserializeKeepAliveResponse(Dictionary<string, object> jsonDict)
        {
            return new KeepAliveResponse
            {
                TotalTimeOnline = (int)(long)jsonDict["total_time_online"],
            };
        }

        /// <summary>
        /// Both flags are required bools; a null value in either throws during unboxing.
        /// </summary>
        static RennotoIdAPIErrorResponse DeserializeRennotoIdAPIErrorResponse(Dictionary<string, object> jsonDict)
        {
            return new RennotoIdAPIErrorResponse
            {
                IsNotExistLinkUser = (bool)jsonDict["is_not_exist_link_user"],
                IsNeedLogin = (bool)jsonDict["is_need_login"],
            };
        }

        /// <summary>
        /// All three flags must be present; there are no defaults for missing keys.
        /// </summary>
        static LinkedInfo DeserializeLinkedInfo(Dictionary<string, object> jsonDict)
        {
            return new LinkedInfo
            {
                IsPlatformLinked = (bool)jsonDict["is_platform_linked"],
                IsRennotoIdLinked = (bool)jsonDict["is_rennoto_id_linked"],
                IsTwitterLinked = (bool)jsonDict["is_twitter_linked"],
            };
        }

        /// <summary>
        /// Reads nothing from jsonDict and returns an empty instance.
        /// </summary>
        static LinkGameServiceResponse DeserializeLinkGameServiceResponse(Dictionary<string, object> jsonDict)
        {
            return new LinkGameServiceResponse
            {
            };
        }

        /// <summary>
        /// Same optional user model handling as the other link and purchase responses.
        /// </summary>
        static LinkRennotoIdResponse DeserializeLinkRennotoIdResponse(Dictionary<string, object> jsonDict)
        {
            var userModel = (Dictionary<string, object>)TryGetValue(jsonDict, "user_model");
            return new LinkRennotoIdResponse
            {
                UserModel = userModel != null ? DeserializeUserModel(userModel) : null,
            };
        }

        /// <summary>
        /// Reads nothing from jsonDict and returns an empty instance.
        /// </summary>
        static LinkThirdPlatformResponse DeserializeLinkThirdPlatformResponse(Dictionary<string, object> jsonDict)
        {
            return new LinkThirdPlatformResponse
            {
            };
        }

        /// <summary>
        /// A null user_model leaves UserModel null; otherwise DeserializeUserModel builds it.
        /// </summary>
        static LinkTwitterResponse DeserializeLinkTwitterResponse(Dictionary<string, object> jsonDict)
        {
            var userModel = (Dictionary<string, object>)TryGetValue(jsonDict, "user_model");
            return new LinkTwitterResponse
            {
                UserModel = userModel != null ? DeserializeUserModel(userModel) : null,
            };
        }

        /// <summary>
        /// live_id, end_at and display_priority are required; remaining_play_count and bonus_type
        /// are nullable, and a numeric bonus_type becomes the LiveCampaignBonusType with that
        /// underlying value without a range check.
        /// </summary>
        static LiveCampaign DeserializeLiveCampaign(Dictionary<string, object> jsonDict)
        {
            return new LiveCampaign
            {
                LiveId = (int)(long)jsonDict["live_id"],
                EndAt = (long)jsonDict["end_at"],
                RemainingPlayCount = (int?)(long?)TryGetValue(jsonDict, "remaining_play_count"),
                DisplayPriority = (int)(long)jsonDict["display_priority"],
                BonusType = (LiveCampaignBonusType?)(long?)TryGetValue(jsonDict, "bonus_type"),
            };
        }

        static LiveEvent DeserializeLiveEvent(Dictionary<string, object> jsonDict)
        {
            var liveEvent = new LiveEvent
            {
                EventId = (int)(long)jsonDict["event_id"],
                StartAt = (long)jsonDict["start_at"],
                OpenAt = (long)jsonDict["open_at"],
                CloseAt = (long)jsonDict["close_at"],
                EndAt = (long)jsonDict["end_at"],
                Title = (string)TryGetValue(jsonDict, "title"),
                BackgroundAssetPath = (string)TryGetValue(jsonDict, "background_asset_path"),
                BannerAssetPath = (string)TryGetValue(jsonDict, "banner_asset_path"),
                BgmCueName = (string)TryGetValue(jsonDict, "bgm_cue_name"),
            };
            // The episode list is filled after the object is built; if any episode fails, the
            // exception leaves this method and the partly filled liveEvent is never returned.
            var storyEventEpisodeList = (List<object>)TryGetValue(jsonDict, "story_event_episode_list");
            liveEvent.StoryEventEpisodeList = storyEventEpisodeList != null ? storyEventEpisodeList.Select(n => n == null ? null : DeserializeStoryEventEpisode((Dictionary<string, object>)n)).ToList() : null;
            return liveEvent;
        }

        static LiveEventMarathon DeserializeLiveEventMarathon(Dictionary<string, object> jsonDict)
        {
            var marathon = new LiveEventMarathon
            {
                Id = (int)(long)jsonDict["id"],
                OpenAt = (long)jsonDict["open_at"],
                CloseAt = (long)jsonDict["close_at"],
                LimitAt = (long)jsonDict["limit_at"],
            };
            // Seven lists are filled one after another, each with the same rule: a null list gives
            // a null property, and null entries stay null in place. The first failure stops the
            // rest, and nothing is returned.
            var clearBonusList = (List<object>)TryGetValue(jsonDict, "clear_bonus_list");
            marathon.ClearBonusList = clearBonusList != null ? clearBonusList.Select(n => n == null ? null : DeserializeLiveEventMarathonClearBonus((Dictionary<string, object>)n)).ToList() : null;
            var liveList = (List<object>)TryGetValue(jsonDict, "live_list");
            marathon.LiveList = liveList != null ? liveList.Select(n => n == null ? null : DeserializeLiveEventMarathonLive((Dictionary<string, object>)n)).ToList() : null;
            var missionList = (List<object>)TryGetValue(jsonDict, "mission_list");
            marathon.MissionList = missionList != null ? missionList.Select(n => n == null ? null : DeserializeLiveEventMarathonMission((Dictionary<string, object>)n)).ToList() : null;
            var pointRewardStoryList = (List<object>)TryGetValue(jsonDict, "point_reward_story_list");
            marathon.PointRewardStoryList = pointRewardStoryList != null ? pointRewardStoryList.Select(n => n == null ? null : DeserializeLiveEventMarathonPointRewardStory((Dictionary<string, object>)n)).ToList() : null;
            var pointRewardItemList = (List<object>)TryGetValue(jsonDict, "point_reward_item_list");
            marathon.PointRewardItemList = pointRewardItemList != null ? pointRewardItemList.Select(n => n == null ? null : DeserializeLiveEventMarathonPointRewardItem((Dictionary<string, object>)n)).ToList() : null;
            var rankingRewardList = (List<object>)TryGetValue(jsonDict, "ranking_reward_list");
            marathon.RankingRewardList = rankingRewardList != null ? rankingRewardList.Select(n => n == null ? null : DeserializeLiveEventMarathonRankingReward((Dictionary<string, object>)n)).ToList() : null;
            var rankingUserList = (List<object>)TryGetValue(jsonDict, "ranking_user_list");
            marathon.RankingUserList = rankingUserList != null ? rankingUserList.Select(n => n == null ? null : DeserializeLiveEventMarathonRankingUser((Dictionary<string, object>)n)).ToList() : null;
            return marathon;
        }

        /// <summary>
        /// difficulty becomes a LiveDifficulty through Enum.ToObject, so any number is accepted as
        /// is.
        /// </summary>
        static LiveEventMarathonClearBonus DeserializeLiveEventMarathonClearBonus(Dictionary<string, object> jsonDict)
        {
            return new LiveEventMarathonClearBonus
            {
                EventMarathonId = (int)(long)jsonDict["event_marathon_id"],
                Difficulty = (LiveDifficulty)Enum.ToObject(typeof(LiveDifficulty), (long)jsonDict["difficulty"]),
                Point = (int)(long)jsonDict["point"],
            };
        }

        /// <summary>
        /// Both numbers are required and narrowed to int.
        /// </summary>
        static LiveEventMarathonLive DeserializeLiveEventMarathonLive(Dictionary<string, object> jsonDict)
        {
            return new LiveEventMarathonLive
            {
                LiveNo = (int)(long)jsonDict["live_no"],
                LiveId = (int)(long)jsonDict["live_id"],
            };
        }

        static LiveEventMarathonMission DeserializeLiveEventMarathonMission(Dictionary<string, object> jsonDict)
        {
            var mission = new LiveEventMarathonMission
            {
                Id = (int)(long)jsonDict["id"],
                MissionType = (EventMarathonMissionType)Enum.ToObject(typeof(EventMarathonMissionType), (long)jsonDict["mission_type"]),
                Condition = (int?)(long?)TryGetValue(jsonDict, "condition"),
                Count = (int)(long)jsonDict["count"],
            };
            // The item is optional and assigned after the required fields; a null item leaves Item
            // null.
            var item = (Dictionary<string, object>)TryGetValue(jsonDict, "item");
            mission.Item = item != null ? DeserializeItem(item) : null;
            return mission;
        }

        static LiveEventMarathonPointRewardItem DeserializeLiveEventMarathonPointRewardItem(Dictionary<string, object> jsonDict)
        {
            // point_count is read first, so a missing point_count throws before the nested item is
            // touched.
            var pointCount = (int)(long)jsonDict["point_count"];
            var item = (Dictionary<string, object>)TryGetValue(jsonDict, "item");
            return new LiveEventMarathonPointRewardItem
            {
                PointCount = pointCount,
                Item = item != null ? DeserializeItem(item) : null,
            };
        }

        /// <summary>
        /// Both numbers are required; there is no nested data.
        /// </summary>
        static LiveEventMarathonPointRewardStory DeserializeLiveEventMarathonPointRewardStory(Dictionary<string, object> jsonDict)
        {
            return new LiveEventMarathonPointRewardStory
            {
                PointCount = (int)(long)jsonDict["point_count"],
                EpisodeNo = (int)(long)jsonDict["episode_no"],
            };
        }

        static LiveEventMarathonRankingReward DeserializeLiveEventMarathonRankingReward(Dictionary<string, object> jsonDict)
        {
            var reward = new LiveEventMarathonRankingReward
            {
                RewardRange = (int)(long)jsonDict["reward_range"],
                BorderRanking = (int)(long)jsonDict["border_ranking"],
                BorderPoint = (int)(long)jsonDict["border_point"],
            };
            // Each reward's item list reuses DeserializeItem per entry, so the required item_type
            // and amount must be present on every non-null entry.
            var itemList = (List<object>)TryGetValue(jsonDict, "item_list");
            reward.ItemList = itemList != null ? itemList.Select(n => n == null ? null : DeserializeItem((Dictionary<string, object>)n)).ToList() : null;
            return reward;
        }

        /// <summary>
        /// Every value except name is required. The image step goes through Enum.ToObject and the
        /// rest are narrowed to int, so a missing or wrongly boxed key anywhere fails the whole
        /// user entry and with it the ranking list.
        /// </summary>
        static LiveEventMarathonRankingUser DeserializeLiveEventMarathonRankingUser(Dictionary<string, object> jsonDict)
        {
            return new LiveEventMarathonRankingUser
            {
                UserId = (int)(long)jsonDict["user_id"],
                Name = (string)TryGetValue(jsonDict, "name"),
                Level = (int)(long)jsonDict["level"],
                MainDeckLeaderCardIdolLoveLevel = (int)(long)jsonDict["main_deck_leader_card_idol_love_level"],
                MainDeckLeaderCardId = (int)(long)jsonDict["main_deck_leader_card_id"],
                MainDeckLeaderCardLevel = (int)(long)jsonDict["main_deck_leader_card_level"],
                MainDeckLeaderCardImageStep = (CardImageStep)Enum.ToObject(typeof(CardImageStep), (long)jsonDict["main_deck_leader_card_image_step"]),
                MainDeckLeaderCardGrade = (int)(long)jsonDict["main_deck_leader_card_grade"],
                IsFriend = (bool)jsonDict["is_friend"],
                Ranking = (int)(long)jsonDict["ranking"],
                Point = (int)(long)jsonDict["point"],
            };
        }

        /// <summary>
        /// error_key is read as a string and may be null; no other key is read.
        /// </summary>
        static LiveEventMarathonRecoverableExceptionResponse DeserializeLiveEventMarathonRecoverableExceptionResponse(Dictionary<string, object> jsonDict)
        {
            return new LiveEventMarathonRecoverableExceptionResponse
            {
                ErrorKey = (string)TryGetValue(jsonDict, "error_key"),
            };
        }
    }
}
