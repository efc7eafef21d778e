/*
 * Converts already-parsed JSON objects, given as Dictionary<string, object>, into the
 * SelmeVel.Structure types for responses and records such as logins, shop products, presents,
 * rankings and live notes. Each method builds a new instance on every call and touches no shared
 * state. Required fields are read with the dictionary indexer and unboxed straight to their type.
 * Optional fields go through TryGetValue, and a null result becomes a null property. Nested
 * objects and lists are handed to other Deserialize methods, for example DeserializeShopProduct to
 * DeserializeShopProductContent and DeserializeSoundManLiveResponse to DeserializeNoteInfo, so one
 * top-level call can walk a whole response tree.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Penguin.DM.Dbapi;
using UnityEngine;

namespace SelmeVel
{
    /// <summary>
    /// 出力されたサーバー通信用クラスからstaticメソッドでパースをするソースコー
    /// コード。
    /// </summary>
    public static partial class Serialization
    {
        /// <summary>
        /// LiveSupporter を Deserialize する.
        /// </summary>
        /// <returns>LiveSupporter</returns>
        private static SelmeVel.Structure.LiveSupporter DeserializeLiveSupporter(Dictionary<string, object> jsonDict)
        {
            // Every key except name is required: a missing key throws KeyNotFoundException from
            // the indexer. Numbers must arrive boxed as long, because unboxing to long throws
            // InvalidCastException on a boxed int or double. The long is then narrowed to int, so
            // in an unchecked context 4294967297 becomes 1. The image step is cast to
            // CardImageStep without a range check, so an undefined number passes through
            // unchanged. Because this is an object initializer, a throw on any key means no object
            // is returned at all.
            return new SelmeVel.Structure.LiveSupporter
            {
                UserId = (int)(long)jsonDict["user_id"],
                Name = (string)TryGetValue(jsonDict, "name"),
                Level = (int)(long)jsonDict["level"],
                MainDeckLeaderCardIdolLoveLevel = (int)(long)jsonDict["main_deck_leader_card_idol_love_level"],
                MainDeckLeaderCardId = (int)(long)jsonDict["main_deck_leader_card_id"],
                MainDeckLeaderCardLevel = (int)(long)jsonDict["main_deck_leader_card_level"],
                MainDeckLeaderCardImageStep = ((CardImageStep)(long)jsonDict["main_deck_leader_card_image_step"]),
                MainDeckLeaderCardGrade = (int)(long)jsonDict["main_deck_leader_card_grade"],
                LastPlayedAt = (long)jsonDict["last_played_at"],
                IsFriend = (bool)jsonDict["is_friend"]
            };
        }

        /// <summary>
        /// LiveTapInfo を Deserialize する.
        /// </summary>
        /// <returns>LiveTapInfo</returns>
        private static SelmeVel.Structure.LiveTapInfo DeserializeLiveTapInfo(Dictionary<string, object> jsonDict)
        {
            // All fifteen keys are required integers and none is optional. A JSON null under any
            // of them makes the unboxing throw NullReferenceException instead of giving zero.
            return new SelmeVel.Structure.LiveTapInfo
            {
                Maxperfect = (int)(long)jsonDict["maxperfect"],
                Perfect = (int)(long)jsonDict["perfect"],
                Great = (int)(long)jsonDict["great"],
                Ok = (int)(long)jsonDict["ok"],
                Miss = (int)(long)jsonDict["miss"],
                ScoreUpMaxperfect = (int)(long)jsonDict["score_up_maxperfect"],
                ScoreUpPerfect = (int)(long)jsonDict["score_up_perfect"],
                ScoreUpGreat = (int)(long)jsonDict["score_up_great"],
                ScoreUpOk = (int)(long)jsonDict["score_up_ok"],
                ScoreUpMiss = (int)(long)jsonDict["score_up_miss"],
                LongNoteHold = (int)(long)jsonDict["long_note_hold"],
                Cutin = (int)(long)jsonDict["cutin"],
                FullCombo = (int)(long)jsonDict["full_combo"],
                PoorToGreatCount = (int)(long)jsonDict["poor_to_great_count"],
                PoorToPerfectCount = (int)(long)jsonDict["poor_to_perfect_count"]
            };
        }

        /// <summary>
        /// LoginBonus を Deserialize する.
        /// </summary>
        /// <returns>LoginBonus</returns>
        private static SelmeVel.Structure.LoginBonus DeserializeLoginBonus(Dictionary<string, object> jsonDict)
        {
            // The properties are set one statement at a time, so day is read before item. If day
            // is missing, the item is never looked at and the exception propagates.
            var loginBonus = new SelmeVel.Structure.LoginBonus();

            loginBonus.Day = (int)(long)jsonDict["day"];
            // A null result leaves Item null and skips DeserializeItem. A non-null value that is
            // not a Dictionary<string, object>, such as a list, throws InvalidCastException at
            // this cast.
            var itemDict = (Dictionary<string, object>)TryGetValue(jsonDict, "item");
            loginBonus.Item = itemDict != null ? DeserializeItem(itemDict) : null;

            return loginBonus;
        }

        /// <summary>
        /// LoginKcAccountResponse を Deserialize する.
        /// </summary>
        /// <returns>LoginKcAccountResponse</returns>
        private static SelmeVel.Structure.LoginKcAccountResponse DeserializeLoginKcAccountResponse(Dictionary<string, object> jsonDict)
        {
            // user_token is the only field and it is optional, so a null lookup result gives a
            // response with a null UserToken.
            return new SelmeVel.Structure.LoginKcAccountResponse
            {
                UserToken = (string)TryGetValue(jsonDict, "user_token")
            };
        }

        /// <summary>
        /// LoginResponse を Deserialize する.
        /// </summary>
        /// <returns>LoginResponse</returns>
        private static SelmeVel.Structure.LoginResponse DeserializeLoginResponse(Dictionary<string, object> jsonDict)
        {
            // This mixes required and optional fields, and nested objects are delegated to
            // DeserializeUserModel, DeserializeLinkedInfo and DeserializeVerifyIdFlag. Each of
            // those is called only when its sub-dictionary is non-null.
            var loginResponse = new SelmeVel.Structure.LoginResponse();

            loginResponse.SessionKey = (string)TryGetValue(jsonDict, "session_key");
            var userModelDict = (Dictionary<string, object>)TryGetValue(jsonDict, "user_model");
            loginResponse.UserModel = userModelDict != null ? DeserializeUserModel(userModelDict) : null;
            var linkedInfoDict = (Dictionary<string, object>)TryGetValue(jsonDict, "linked_info");
            loginResponse.LinkedInfo = linkedInfoDict != null ? DeserializeLinkedInfo(linkedInfoDict) : null;
            // The value is cast through long? so a null lookup gives a null Age. A present value
            // must still be a boxed long; for example 20L gives 20.
            loginResponse.Age = (int?)(long?)TryGetValue(jsonDict, "age");
            // terms_of_use_version is required. If it is absent, the exception discards the partly
            // filled loginResponse, even though several properties were already set.
            loginResponse.TermsOfUseVersion = (int)(long)jsonDict["terms_of_use_version"];
            loginResponse.TermsOfUseText = (string)TryGetValue(jsonDict, "terms_of_use_text");
            loginResponse.PrivacyPolicyText = (string)TryGetValue(jsonDict, "privacy_policy_text");
            var verifyFlagDict = (Dictionary<string, object>)TryGetValue(jsonDict, "verify_flag");
            loginResponse.VerifyFlag = verifyFlagDict != null ? DeserializeVerifyIdFlag(verifyFlagDict) : null;
            // time_offline is kept as a full long, while total_time_online on the next line is
            // narrowed to int.
            loginResponse.TimeOffline = (long)jsonDict["time_offline"];
            loginResponse.TotalTimeOnline = (int)(long)jsonDict["total_time_online"];

            return loginResponse;
        }

        /// <summary>
        /// MedalShopProduct を Deserialize する.
        /// </summary>
        /// <returns>MedalShopProduct</returns>
        private static SelmeVel.Structure.MedalShopProduct DeserializeMedalShopProduct(Dictionary<string, object> jsonDict)
        {
            // Only id, amount, medal_type, price and the five sale flags are required; every other
            // key may be null.
            var medalShopProduct = new SelmeVel.Structure.MedalShopProduct();

            medalShopProduct.Id = (int)(long)jsonDict["id"];
            medalShopProduct.Name = (string)TryGetValue(jsonDict, "name");
            medalShopProduct.ShopDisplayName = (string)TryGetValue(jsonDict, "shop_display_name");
            // The double cast turns a boxed long into a nullable enum. A null lookup gives a null
            // ItemType, and any number is accepted without checking that the enum defines it.
            medalShopProduct.ItemType = (ItemType?)(long?)TryGetValue(jsonDict, "item_type");
            medalShopProduct.ItemId = (int?)(long?)TryGetValue(jsonDict, "item_id");
            medalShopProduct.ItemGrade = (int?)(long?)TryGetValue(jsonDict, "item_grade");
            medalShopProduct.Amount = (int)(long)jsonDict["amount"];
            medalShopProduct.ThumbnailAssetPath = (string)TryGetValue(jsonDict, "thumbnail_asset_path");
            // Unlike item_type above, medal_type is required and non-nullable, so a JSON null here
            // throws NullReferenceException.
            medalShopProduct.MedalType = ((MedalType)(long)jsonDict["medal_type"]);
            medalShopProduct.Price = (int)(long)jsonDict["price"];
            // Each sale flag must be a boxed bool. A JSON 0 or 1 arriving as long would throw
            // InvalidCastException.
            medalShopProduct.IsDayLimitedSale = (bool)jsonDict["is_day_limited_sale"];
            medalShopProduct.IsWeekLimitedSale = (bool)jsonDict["is_week_limited_sale"];
            medalShopProduct.IsMonthLimitedSale = (bool)jsonDict["is_month_limited_sale"];
            medalShopProduct.IsTotalLimitedSale = (bool)jsonDict["is_total_limited_sale"];
            medalShopProduct.IsExistTimelimit = (bool)jsonDict["is_exist_timelimit"];
            // sale_end_time keeps full long precision and is not narrowed like the int fields.
            medalShopProduct.SaleEndTime = (long?)TryGetValue(jsonDict, "sale_end_time");
            medalShopProduct.LimitAmount = (int?)(long?)TryGetValue(jsonDict, "limit_amount");
            medalShopProduct.LimitedRemainingAmount = (int?)(long?)TryGetValue(jsonDict, "limited_remaining_amount");
            medalShopProduct.BackgroundImageId = (int?)(long?)TryGetValue(jsonDict, "background_image_id");

            return medalShopProduct;
        }

        /// <summary>
        /// MemorialLoginBonus を Deserialize する.
        /// </summary>
        /// <returns>MemorialLoginBonus</returns>
        private static SelmeVel.Structure.MemorialLoginBonus DeserializeMemorialLoginBonus(Dictionary<string, object> jsonDict)
        {
            // This reads the same day and item pair as DeserializeLoginBonus and adds an optional
            // title read after them.
            var memorialLoginBonus = new SelmeVel.Structure.MemorialLoginBonus();

            memorialLoginBonus.Day = (int)(long)jsonDict["day"];
            var itemDict = (Dictionary<string, object>)TryGetValue(jsonDict, "item");
            memorialLoginBonus.Item = itemDict != null ? DeserializeItem(itemDict) : null;
            memorialLoginBonus.Title = (string)TryGetValue(jsonDict, "title");

            return memorialLoginBonus;
        }

        /// <summary>
        /// MyRankingUser を Deserialize する.
        /// </summary>
        /// <returns>MyRankingUser</returns>
        private static SelmeVel.Structure.MyRankingUser DeserializeMyRankingUser(Dictionary<string, object> jsonDict)
        {
            // Both fields are nullable. When TryGetValue yields null for both, the result is a
            // MyRankingUser whose Ranking and Score are null, and no exception is thrown.
            var myRankingUser = new SelmeVel.Structure.MyRankingUser();

            myRankingUser.Ranking = (int?)(long?)TryGetValue(jsonDict, "ranking");
            myRankingUser.Score = (int?)(long?)TryGetValue(jsonDict, "score");

            return myRankingUser;
        }

        /// <summary>
        /// NoteInfo を Deserialize する.
        /// </summary>
        /// <returns>NoteInfo</returns>
        private static SelmeVel.Structure.NoteInfo DeserializeNoteInfo(Dictionary<string, object> jsonDict)
        {
            // All ten keys are required. The three enum fields are cast from long with no range
            // check, and tap_time and long_duration are narrowed to int like the other numbers.
            return new SelmeVel.Structure.NoteInfo
            {
                TapTime = (int)(long)jsonDict["tap_time"],
                TrackIndex = (int)(long)jsonDict["track_index"],
                LongDuration = (int)(long)jsonDict["long_duration"],
                IsLongHead = (bool)jsonDict["is_long_head"],
                IsLongTail = (bool)jsonDict["is_long_tail"],
                IsSynchro = (bool)jsonDict["is_synchro"],
                IsSlide = (bool)jsonDict["is_slide"],
                SlideNoteIconType = ((LiveSlideNoteIconType)(long)jsonDict["slide_note_icon_type"]),
                SkillNoteType = ((LiveSkillNoteType)(long)jsonDict["skill_note_type"]),
                NoteEffect = ((LiveNoteEffect)(long)jsonDict["note_effect"])
            };
        }

        /// <summary>
        /// NoticeItem を Deserialize する.
        /// </summary>
        /// <returns>NoticeItem</returns>
        private static SelmeVel.Structure.NoticeItem DeserializeNoticeItem(Dictionary<string, object> jsonDict)
        {
            // notice_id, published_at and is_new_arrivals are required; the text, link,
            // destination and banner fields may be null.
            var noticeItem = new SelmeVel.Structure.NoticeItem();

            noticeItem.NoticeId = (int)(long)jsonDict["notice_id"];
            noticeItem.Title = (string)TryGetValue(jsonDict, "title");
            noticeItem.Summary = (string)TryGetValue(jsonDict, "summary");
            noticeItem.Detail = (string)TryGetValue(jsonDict, "detail");
            noticeItem.PublishedAt = (long)jsonDict["published_at"];
            noticeItem.LinkUrl = (string)TryGetValue(jsonDict, "link_url");
            noticeItem.IsNewArrivals = (bool)jsonDict["is_new_arrivals"];
            // A null lookup gives a null Destination. Otherwise the long is converted to
            // NoticeDestination whether or not that value is defined.
            noticeItem.Destination = (NoticeDestination?)(long?)TryGetValue(jsonDict, "destination");
            noticeItem.DestinationId = (int?)(long?)TryGetValue(jsonDict, "destination_id");
            noticeItem.NoticeListBannerPath = (string)TryGetValue(jsonDict, "notice_list_banner_path");
            noticeItem.NoticeDetailBannerPath = (string)TryGetValue(jsonDict, "notice_detail_banner_path");

            return noticeItem;
        }

        /// <summary>
        /// OtherUser を Deserialize する.
        /// </summary>
        /// <returns>OtherUser</returns>
        private static SelmeVel.Structure.OtherUser DeserializeOtherUser(Dictionary<string, object> jsonDict)
        {
            // The first ten keys are the same as in DeserializeLiveSupporter, and the first eight
            // are the same as in DeserializeRankingUser. Each method reads them on its own, so a
            // change to a shared key has to be made in each of them. This method also requires two
            // extra bool keys.
            return new SelmeVel.Structure.OtherUser
            {
                UserId = (int)(long)jsonDict["user_id"],
                Name = (string)TryGetValue(jsonDict, "name"),
                Level = (int)(long)jsonDict["level"],
                MainDeckLeaderCardIdolLoveLevel = (int)(long)jsonDict["main_deck_leader_card_idol_love_level"],
                MainDeckLeaderCardId = (int)(long)jsonDict["main_deck_leader_card_id"],
                MainDeckLeaderCardLevel = (int)(long)jsonDict["main_deck_leader_card_level"],
                MainDeckLeaderCardImageStep = ((CardImageStep)(long)jsonDict["main_deck_leader_card_image_step"]),
                MainDeckLeaderCardGrade = (int)(long)jsonDict["main_deck_leader_card_grade"],
                LastPlayedAt = (long)jsonDict["last_played_at"],
                IsFriend = (bool)jsonDict["is_friend"],
                IsFriendApplication = (bool)jsonDict["is_friend_application"],
                IsApprovalPending = (bool)jsonDict["is_approval_pending"]
            };
        }

        /// <summary>
        /// PrePurchaseExceptionResponse を Deserialize する.
        /// </summary>
        /// <returns>PrePurchaseExceptionResponse</returns>
        private static SelmeVel.Structure.PrePurchaseExceptionResponse DeserializePrePurchaseExceptionResponse(Dictionary<string, object> jsonDict)
        {
            // result_code is required and narrowed to int; message is optional.
            return new SelmeVel.Structure.PrePurchaseExceptionResponse
            {
                ResultCode = (int)(long)jsonDict["result_code"],
                Message = (string)TryGetValue(jsonDict, "message")
            };
        }

        /// <summary>
        /// PrePurchaseResponse を Deserialize する.
        /// </summary>
        /// <returns>PrePurchaseResponse</returns>
        private static SelmeVel.Structure.PrePurchaseResponse DeserializePrePurchaseResponse(Dictionary<string, object> jsonDict)
        {
            // payload is taken as a string with no further parsing.
            return new SelmeVel.Structure.PrePurchaseResponse
            {
                Payload = (string)TryGetValue(jsonDict, "payload")
            };
        }

        /// <summary>
        /// PresentItem を Deserialize する.
        /// </summary>
        /// <returns>PresentItem</returns>
        private static SelmeVel.Structure.PresentItem DeserializePresentItem(Dictionary<string, object> jsonDict)
        {
            // id, present_route_type and posted_at are required. The item, the two param strings
            // and expired_at may be null.
            var presentItem = new SelmeVel.Structure.PresentItem();

            presentItem.Id = (int)(long)jsonDict["id"];
            var itemDict = (Dictionary<string, object>)TryGetValue(jsonDict, "item");
            presentItem.Item = itemDict != null ? DeserializeItem(itemDict) : null;
            // The route type is required here, and a null value throws rather than giving a
            // default.
            presentItem.PresentRouteType = ((PresentRouteType)(long)jsonDict["present_route_type"]);
            presentItem.ParamServer = (string)TryGetValue(jsonDict, "param_server");
            presentItem.ParamClient = (string)TryGetValue(jsonDict, "param_client");
            presentItem.PostedAt = (long)jsonDict["posted_at"];
            // A null lookup leaves ExpiredAt null, while PostedAt on the line above is required.
            presentItem.ExpiredAt = (long?)TryGetValue(jsonDict, "expired_at");

            return presentItem;
        }

        /// <summary>
        /// PresentReceiveHistoryItem を Deserialize する.
        /// </summary>
        /// <returns>PresentReceiveHistoryItem</returns>
        private static SelmeVel.Structure.PresentReceiveHistoryItem DeserializePresentReceiveHistoryItem(Dictionary<string, object> jsonDict)
        {
            // Here item_type is required and non-nullable, while in DeserializeMedalShopProduct
            // the same key is read as nullable.
            var presentReceiveHistoryItem = new SelmeVel.Structure.PresentReceiveHistoryItem();

            presentReceiveHistoryItem.RouteType = ((PresentRouteType)(long)jsonDict["route_type"]);
            presentReceiveHistoryItem.RouteId = (int?)(long?)TryGetValue(jsonDict, "route_id");
            presentReceiveHistoryItem.ItemType = ((ItemType)(long)jsonDict["item_type"]);
            presentReceiveHistoryItem.ItemId = (int?)(long?)TryGetValue(jsonDict, "item_id");
            presentReceiveHistoryItem.ItemGrade = (int?)(long?)TryGetValue(jsonDict, "item_grade");
            presentReceiveHistoryItem.ItemAmount = (int)(long)jsonDict["item_amount"];
            presentReceiveHistoryItem.CreatedAt = (long)jsonDict["created_at"];

            return presentReceiveHistoryItem;
        }

        /// <summary>
        /// PurchaseByMedalResponse を Deserialize する.
        /// </summary>
        /// <returns>PurchaseByMedalResponse</returns>
        private static SelmeVel.Structure.PurchaseByMedalResponse DeserializePurchaseByMedalResponse(Dictionary<string, object> jsonDict)
        {
            // Only user_model is read. A null lookup gives a response whose UserModel is null.
            var purchaseByMedalResponse = new SelmeVel.Structure.PurchaseByMedalResponse();

            var userModelDict = (Dictionary<string, object>)TryGetValue(jsonDict, "user_model");
            purchaseByMedalResponse.UserModel = userModelDict != null ? DeserializeUserModel(userModelDict) : null;

            return purchaseByMedalResponse;
        }

        /// <summary>
        /// PurchaseBySnsCoinResponse を Deserialize する.
        /// </summary>
        /// <returns>PurchaseBySnsCoinResponse</returns>
        private static SelmeVel.Structure.PurchaseBySnsCoinResponse DeserializePurchaseBySnsCoinResponse(Dictionary<string, object> jsonDict)
        {
            // This has the same shape as DeserializePurchaseByMedalResponse: one optional
            // user_model delegated to DeserializeUserModel.
            var purchaseBySnsCoinResponse = new SelmeVel.Structure.PurchaseBySnsCoinResponse();

            var userModelDict = (Dictionary<string, object>)TryGetValue(jsonDict, "user_model");
            purchaseBySnsCoinResponse.UserModel = userModelDict != null ? DeserializeUserModel(userModelDict) : null;

            return purchaseBySnsCoinResponse;
        }

        /// <summary>
        /// RankingUser を Deserialize する.
        /// </summary>
        /// <returns>RankingUser</returns>
        private static SelmeVel.Structure.RankingUser DeserializeRankingUser(Dictionary<string, object> jsonDict)
        {
            // The required keys are the eight user and leader-card keys; ranking and score may be
            // null.
            var rankingUser = new SelmeVel.Structure.RankingUser();

            rankingUser.UserId = (int)(long)jsonDict["user_id"];
            rankingUser.Name = (string)TryGetValue(jsonDict, "name");
            rankingUser.Level = (int)(long)jsonDict["level"];
            rankingUser.MainDeckLeaderCardIdolLoveLevel = (int)(long)jsonDict["main_deck_leader_card_idol_love_level"];
            rankingUser.MainDeckLeaderCardId = (int)(long)jsonDict["main_deck_leader_card_id"];
            rankingUser.MainDeckLeaderCardLevel = (int)(long)jsonDict["main_deck_leader_card_level"];
            rankingUser.MainDeckLeaderCardImageStep = ((CardImageStep)(long)jsonDict["main_deck_leader_card_image_step"]);
            rankingUser.MainDeckLeaderCardGrade = (int)(long)jsonDict["main_deck_leader_card_grade"];
            // Ranking and score are nullable here, just as in DeserializeMyRankingUser.
            rankingUser.Ranking = (int?)(long?)TryGetValue(jsonDict, "ranking");
            rankingUser.Score = (int?)(long?)TryGetValue(jsonDict, "score");

            return rankingUser;
        }

        /// <summary>
        /// ReceivePresentExceptionResponse を Deserialize する.
        /// </summary>
        /// <returns>ReceivePresentExceptionResponse</returns>
        private static SelmeVel.Structure.ReceivePresentExceptionResponse DeserializeReceivePresentExceptionResponse(Dictionary<string, object> jsonDict)
        {
            // Nested objects and the two id lists are each optional. A null lookup leaves the
            // matching property null, which is different from an empty list.
            var receivePresentExceptionResponse = new SelmeVel.Structure.ReceivePresentExceptionResponse();

            var userModelDict = (Dictionary<string, object>)TryGetValue(jsonDict, "user_model");
            receivePresentExceptionResponse.UserModel = userModelDict != null ? DeserializeUserModel(userModelDict) : null;
            // Each element is unboxed to long and then narrowed to int, so [5, 9] becomes a
            // List<int> of 5 and 9. A null element throws NullReferenceException, unlike the
            // object lists elsewhere, which keep null entries.
            var receivedIdsArray = (IList<object>)TryGetValue(jsonDict, "received_ids");
            receivePresentExceptionResponse.ReceivedIds = receivedIdsArray != null ? receivedIdsArray
                .Select(m => ((int)(long)m)).ToList() : null;
            // The same conversion as received_ids: order and length are kept, and an empty JSON
            // array gives an empty list rather than null.
            var limitExceededIdsArray = (IList<object>)TryGetValue(jsonDict, "limit_exceeded_ids");
            receivePresentExceptionResponse.LimitExceededIds = limitExceededIdsArray != null ? limitExceededIdsArray
                .Select(m => ((int)(long)m)).ToList() : null;

            return receivePresentExceptionResponse;
        }

        /// <summary>
        /// ReceivePresentResponse を Deserialize する.
        /// </summary>
        /// <returns>ReceivePresentResponse</returns>
        private static SelmeVel.Structure.ReceivePresentResponse DeserializeReceivePresentResponse(Dictionary<string, object> jsonDict)
        {
            // user_model is the only field read.
            var receivePresentResponse = new SelmeVel.Structure.ReceivePresentResponse();

            var userModelDict = (Dictionary<string, object>)TryGetValue(jsonDict, "user_model");
            receivePresentResponse.UserModel = userModelDict != null ? DeserializeUserModel(userModelDict) : null;

            return receivePresentResponse;
        }

        /// <summary>
        /// RedeemCodeExchangeResponse を Deserialize する.
        /// </summary>
        /// <returns>RedeemCodeExchangeResponse</returns>
        private static SelmeVel.Structure.RedeemCodeExchangeResponse DeserializeRedeemCodeExchangeResponse(Dictionary<string, object> jsonDict)
        {
            // The item list, title and expiry are all optional.
            var redeemCodeExchangeResponse = new SelmeVel.Structure.RedeemCodeExchangeResponse();

            var itemListArray = (IList<object>)TryGetValue(jsonDict, "item_list");
            redeemCodeExchangeResponse.ItemList = itemListArray != null ? itemListArray
                .Select(
                    (object m) =>
                    {
                        // Null elements are kept as null entries, so the output has the same
                        // length and order as the input. For example, [{...}, null] gives a
                        // two-entry list whose second entry is null. A non-null element that is
                        // not a dictionary throws InvalidCastException.
                        return m != null ? DeserializeItem((Dictionary<string, object>)m) : null;
                    }
                )
                .ToList() : null;
            redeemCodeExchangeResponse.Title = (string)TryGetValue(jsonDict, "title");
            // expired_at stays a nullable long and is not narrowed.
            redeemCodeExchangeResponse.ExpiredAt = (long?)TryGetValue(jsonDict, "expired_at");

            return redeemCodeExchangeResponse;
        }

        /// <summary>
        /// RefreshSnsCoinResponse を Deserialize する.
        /// </summary>
        /// <returns>RefreshSnsCoinResponse</returns>
        private static SelmeVel.Structure.RefreshSnsCoinResponse DeserializeRefreshSnsCoinResponse(Dictionary<string, object> jsonDict)
        {
            // Only user_model is read, as in the other purchase responses.
            var refreshSnsCoinResponse = new SelmeVel.Structure.RefreshSnsCoinResponse();

            var userModelDict = (Dictionary<string, object>)TryGetValue(jsonDict, "user_model");
            refreshSnsCoinResponse.UserModel = userModelDict != null ? DeserializeUserModel(userModelDict) : null;

            return refreshSnsCoinResponse;
        }

        /// <summary>
        /// RegisterKcAccountResponse を Deserialize する.
        /// </summary>
        /// <returns>RegisterKcAccountResponse</returns>
        private static SelmeVel.Structure.RegisterKcAccountResponse DeserializeRegisterKcAccountResponse(Dictionary<string, object> jsonDict)
        {
            // This has the same single optional user_token as DeserializeLoginKcAccountResponse.
            return new SelmeVel.Structure.RegisterKcAccountResponse
            {
                UserToken = (string)TryGetValue(jsonDict, "user_token")
            };
        }

        /// <summary>
        /// ResetPasswordResponse を Deserialize する.
        /// </summary>
        /// <returns>ResetPasswordResponse</returns>
        private static SelmeVel.Structure.ResetPasswordResponse DeserializeResetPasswordResponse(Dictionary<string, object> jsonDict)
        {
            // No keys are read from jsonDict, so the result is a newly constructed
            // ResetPasswordResponse on every call, whatever the input holds.
            var resetPasswordResponse = new SelmeVel.Structure.ResetPasswordResponse();

            return resetPasswordResponse;
        }

        /// <summary>
        /// Reward を Deserialize する.
        /// </summary>
        /// <returns>Reward</returns>
        private static SelmeVel.Structure.Reward DeserializeReward(Dictionary<string, object> jsonDict)
        {
            // user_gain_exp is required and is read before the list, so a missing value stops the
            // call before any clear reward is deserialized.
            var reward = new SelmeVel.Structure.Reward();

            reward.UserGainExp = (int)(long)jsonDict["user_gain_exp"];
            // The key read is clear_reward_list, even though the local is called rewardListArray.
            var rewardListArray = (IList<object>)TryGetValue(jsonDict, "clear_reward_list");
            reward.ClearRewardList = rewardListArray != null ? rewardListArray
                .Select(
                    (object m) =>
                    {
                        // Null entries are kept in place, and every other entry goes to
                        // DeserializeClearReward as a dictionary.
                        return m != null ? DeserializeClearReward((Dictionary<string, object>)m) : null;
                    }
                )
                .ToList() : null;

            return reward;
        }

        /// <summary>
        /// SavePurchaseOperationResponse を Deserialize する.
        /// </summary>
        /// <returns>SavePurchaseOperationResponse</returns>
        private static SelmeVel.Structure.SavePurchaseOperationResponse DeserializeSavePurchaseOperationResponse(Dictionary<string, object> jsonDict)
        {
            // No keys are read, so each call returns a fresh default
            // SavePurchaseOperationResponse.
            var savePurchaseOperationResponse = new SelmeVel.Structure.SavePurchaseOperationResponse();

            return savePurchaseOperationResponse;
        }

        /// <summary>
        /// SaveUserBirthErrorResponse を Deserialize する.
        /// </summary>
        /// <returns>SaveUserBirthErrorResponse</returns>
        private static SelmeVel.Structure.SaveUserBirthErrorResponse DeserializeSaveUserBirthErrorResponse(Dictionary<string, object> jsonDict)
        {
            // No keys are read, so each call returns a fresh default SaveUserBirthErrorResponse.
            var saveUserBirthErrorResponse = new SelmeVel.Structure.SaveUserBirthErrorResponse();

            return saveUserBirthErrorResponse;
        }

        /// <summary>
        /// SaveUserBirthResponse を Deserialize する.
        /// </summary>
        /// <returns>SaveUserBirthResponse</returns>
        private static SelmeVel.Structure.SaveUserBirthResponse DeserializeSaveUserBirthResponse(Dictionary<string, object> jsonDict)
        {
            // Both fields are optional, so an input where both lookups give null still produces an
            // instance.
            var saveUserBirthResponse = new SelmeVel.Structure.SaveUserBirthResponse();

            saveUserBirthResponse.Age = (int?)(long?)TryGetValue(jsonDict, "age");
            var userBillingInfoDict = (Dictionary<string, object>)TryGetValue(jsonDict, "user_billing_info");
            // The key is user_billing_info, and it is handed to DeserializeUserBilling only when
            // it is non-null.
            saveUserBirthResponse.UserBillingInfo = userBillingInfoDict != null ? DeserializeUserBilling(userBillingInfoDict) : null;

            return saveUserBirthResponse;
        }

        /// <summary>
        /// SendAppReviewResponse を Deserialize する.
        /// </summary>
        /// <returns>SendAppReviewResponse</returns>
        private static SelmeVel.Structure.SendAppReviewResponse DeserializeSendAppReviewResponse(Dictionary<string, object> jsonDict)
        {
            // store_url is copied as a string into StoreURL without any parsing or validation.
            return new SelmeVel.Structure.SendAppReviewResponse
            {
                StoreURL = (string)TryGetValue(jsonDict, "store_url")
            };
        }

        /// <summary>
        /// ShopProduct を Deserialize する.
        /// </summary>
        /// <returns>ShopProduct</returns>
        private static SelmeVel.Structure.ShopProduct DeserializeShopProduct(Dictionary<string, object> jsonDict)
        {
            // This reads many required scalars in order. The first missing or mistyped one throws,
            // and then contents is never reached.
            var shopProduct = new SelmeVel.Structure.ShopProduct();

            shopProduct.Id = (int)(long)jsonDict["id"];
            // platform_product_master_id is a required int, while platform_product_id on the next
            // line is an optional string.
            shopProduct.PlatformProductMasterId = (int)(long)jsonDict["platform_product_master_id"];
            shopProduct.PlatformProductId = (string)TryGetValue(jsonDict, "platform_product_id");
            shopProduct.Name = (string)TryGetValue(jsonDict, "name");
            shopProduct.ShopDisplayName = (string)TryGetValue(jsonDict, "shop_display_name");
            shopProduct.ThumbnailAssetPath = (string)TryGetValue(jsonDict, "thumbnail_asset_path");
            shopProduct.BuyType = ((ShopBuyType)(long)jsonDict["buy_type"]);
            shopProduct.BuyId = (int?)(long?)TryGetValue(jsonDict, "buy_id");
            shopProduct.Price = (int)(long)jsonDict["price"];
            // All six sale flags are required bools, in the same form as the medal shop flags.
            shopProduct.IsNewCommerSale = (bool)jsonDict["is_new_commer_sale"];
            shopProduct.IsDayLimitedSale = (bool)jsonDict["is_day_limited_sale"];
            shopProduct.IsWeekLimitedSale = (bool)jsonDict["is_week_limited_sale"];
            shopProduct.IsMonthLimitedSale = (bool)jsonDict["is_month_limited_sale"];
            shopProduct.IsTotalLimitedSale = (bool)jsonDict["is_total_limited_sale"];
            shopProduct.IsExistTimelimit = (bool)jsonDict["is_exist_timelimit"];
            shopProduct.SaleEndTime = (long?)TryGetValue(jsonDict, "sale_end_time");
            shopProduct.LimitAmount = (int?)(long?)TryGetValue(jsonDict, "limit_amount");
            shopProduct.LimitedRemainingAmount = (int?)(long?)TryGetValue(jsonDict, "limited_remaining_amount");
            // Each non-null entry is delegated to DeserializeShopProductContent, and null entries
            // stay null in the list.
            var contentsArray = (IList<object>)TryGetValue(jsonDict, "contents");
            shopProduct.Contents = contentsArray != null ? contentsArray
                .Select(
                    (object m) =>
                    {
                        return m != null ? DeserializeShopProductContent((Dictionary<string, object>)m) : null;
                    }
                )
                .ToList() : null;

            return shopProduct;
        }

        /// <summary>
        /// ShopProductContent を Deserialize する.
        /// </summary>
        /// <returns>ShopProductContent</returns>
        private static SelmeVel.Structure.ShopProductContent DeserializeShopProductContent(Dictionary<string, object> jsonDict)
        {
            // item_type, amount and is_paid are required; name, item_id and item_grade may be
            // null.
            var shopProductContent = new SelmeVel.Structure.ShopProductContent();

            shopProductContent.Name = (string)TryGetValue(jsonDict, "name");
            shopProductContent.ItemType = ((ItemType)(long)jsonDict["item_type"]);
            shopProductContent.ItemId = (int?)(long?)TryGetValue(jsonDict, "item_id");
            shopProductContent.ItemGrade = (int?)(long?)TryGetValue(jsonDict, "item_grade");
            shopProductContent.Amount = (int)(long)jsonDict["amount"];
            // is_paid must be a boxed bool, and a numeric 0 or 1 would throw InvalidCastException.
            shopProductContent.IsPaid = (bool)jsonDict["is_paid"];

            return shopProductContent;
        }

        /// <summary>
        /// SoundManLiveResponse を Deserialize する.
        /// </summary>
        /// <returns>SoundManLiveResponse</returns>
        private static SelmeVel.Structure.SoundManLiveResponse DeserializeSoundManLiveResponse(Dictionary<string, object> jsonDict)
        {
            // The only field is the note list. A null lookup leaves NoteInfoList null, so callers
            // cannot treat null and empty the same way.
            var soundManLiveResponse = new SelmeVel.Structure.SoundManLiveResponse();

            var noteInfoListArray = (IList<object>)TryGetValue(jsonDict, "note_info_list");
            soundManLiveResponse.NoteInfoList = noteInfoListArray != null ? noteInfoListArray
                .Select(
                    (object m) =>
                    {
                        // Each non-null entry becomes a NoteInfo through DeserializeNoteInfo,
                        // keeping the input order. Null entries stay null.
                        return m != null ? DeserializeNoteInfo((Dictionary<string, object>)m) : null;
                    }
                )
                .ToList() : null;

            return soundManLiveResponse;
        }
    }
}
