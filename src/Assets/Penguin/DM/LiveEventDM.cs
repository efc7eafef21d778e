/*
 * Serves as the static data layer for a marathon-style live event. It reads the event and the
 * user's state from SelmeVel.State.Inst and SelmeVelDM.UserDM, turns them into view models with
 * localized text, and sends the entry, retire and fetch requests. FetchLiveEvent, or
 * FetchLiveEventRanking once a marathon is stored, must run first: these store the marathon, its
 * re-sorted RankingUserList and LiveEventMarathonRankingUpdatedAt in shared state. Most getters
 * then read that state and expect the current user's row in RankingUserList. Fetches made within
 * the update interval reuse what is stored. Each server call applies a normal response to state
 * before its success callback, and routes a recoverable error response to the failure callback.
 */
using Penguin.DM.Dbapi;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Penguin.DM {
	/// <summary>
	/// ライブイベントDataManager.
	/// </summary>
	public static class LiveEventDM {
		#region Constant
		#region UIテキスト
		/// <summary>
		/// タイトルを返却する
		/// </summary>
		/// <returns>The title string.</returns>
		public static string GetTitleString() {
			// Each text getter in this region calls LocaleDM.GetText with a table name and a key
			// on every call and returns the result directly. Nothing is cached here.
			return LocaleDM.GetText("event_marathon", "ui_View_Event_Marathon_EntryPoint_1");
		}

		/// <summary>
		/// 詳細を返却する
		/// </summary>
		public static string GetDetailString() {
			return LocaleDM.GetText("event_marathon", "ui_View_Event_Marathon_EntryPoint_2");
		}

		/// <summary>
		/// 報酬タイトルを返却する  
		/// </summary>
		/// <returns>The reward title string.</returns>
		public static string GetRewardTitleString() {
			return LocaleDM.GetText("event_marathon", "ui_event_marathon_reward_title");
		}

		/// <summary>
		/// イベント難易度選択ダイアログのタイトルを返却する.
		/// </summary>
		/// <returns>The live event difficulty select dialog title.</returns>
		public static string GetLiveEventDifficultySelectDialogTitle() {
			return LocaleDM.GetText("event_marathon", "ui_event_marathon_difficlulty_select_title");
		}

		/// <summary>
		/// ライブイベントが終了したダイアログのタイトルを返却する.
		/// </summary>
		/// <returns>The live event expired dialog title.</returns>
		public static string GetLiveEventExpiredTitle() {
			// The expired-dialog texts come from the "live" table rather than "event_marathon".
			// IsPlayLiveMusic passes this title and the matching message to its limitFailure
			// callback.
			return LocaleDM.GetText("live", "ui_View_LiveEvent_EventGatekeeper_2");
		}

		/// <summary>
		/// ライブイベントが終了したダイアログのメッセージを返却する.
		/// </summary>
		/// <returns>The live event expired dialog message.</returns>
		public static string GetLiveEventExpiredMessage() {
			return LocaleDM.GetText("live", "ui_View_LiveEvent_EventGatekeeper_1");
		}

		/// <summary>
		/// LP不足ダイアログの「YES」のテキストを返却する.
		/// </summary>
		/// <returns>The lp shortage yes button text.</returns>
		public static string GetLPShortageYesButtonText() {
			// The LP shortage button labels also sit in the "live" table, next to the shortage
			// title and message that IsPlayLiveMusic reads from that table.
			return LocaleDM.GetText("live", "ui_View_LivePrepare_LiveSelect_5");
		}

		/// <summary>
		/// LP不足ダイアログの「NO」のテキストを返却する.
		/// </summary>
		/// <returns>The lp shortage no button text.</returns>
		public static string GetLPShortageNoButtonText() {
			return LocaleDM.GetText("live", "ui_View_LivePrepare_LiveSelect_6");
		}
		#endregion

		#region Background & BGM
		/// <summary>
		/// 背景画像のテーマを返却
		/// </summary>
		/// <returns>The background image theme.</returns>
		public static BackgroundTheme GetBackgroundImageAssetTheme() {
			// A new BackgroundTheme is built on every call, so no two callers share one instance.
			return new BackgroundTheme();
		}

		/// <summary>
		/// lib/Resourcesを基準としたデフォルト画像のパス
		/// </summary>
		public static string GetDefaultBackgroundImage() {
			return "Textures/Background/UI/ui_bg_0004_01";
		}
		#endregion
		#endregion

		#region Operation
		/// <summary>
		/// イベントエントリー状態かどうか
		/// </summary>
		public static bool IsEventEntry() {
			// The membership test and the lookup are both keyed by the id of the marathon held in
			// shared state, so LiveEventMarathon must be set. A user with no record for that
			// marathon counts as not entered.
			if (SelmeVelDM.UserDM.UserEventMarathonById.ContainsKey(SelmeVel.State.Inst.LiveEventMarathon.Id))
				return SelmeVelDM.UserDM.UserEventMarathonById[SelmeVel.State.Inst.LiveEventMarathon.Id].Status == EventMarathonStatus.Entrance;
			else
				return false;
		}

		/// <summary>
		/// 選択された難易度を返す
		/// </summary>
		public static LiveDifficulty SelectedDefaultDifficulty() {
			// Falls back to Easy when the user has no record for the current marathon.
			// GetEventDifficulty, by contrast, indexes the dictionary directly and needs the
			// record to exist.
			if (SelmeVelDM.UserDM.UserEventMarathonById.ContainsKey(SelmeVel.State.Inst.LiveEventMarathon.Id))
				return SelmeVelDM.UserDM.UserEventMarathonById[SelmeVel.State.Inst.LiveEventMarathon.Id].Difficulty;
			else
				return LiveDifficulty.Easy;
		}

		/// <summary>
		/// イベントのエントリー処理を行う.
		/// </summary>
		/// <param name="selectLiveDifficulty">Select live difficulty.</param>
		/// <param name="onSuceess">On suceess.</param>
		/// <param name="onFailure">On failure.</param>
		public static void EventEntry(LiveDifficulty selectLiveDifficulty, Action onSuceess, Action<string> onFailure) {
			// The marathon is read once from shared state; both the deadline check and the request
			// use it.
			var liveEventMarathon = SelmeVel.State.Inst.LiveEventMarathon;
			// A remaining time of exactly zero before CloseAt is treated as closed. Entry is then
			// refused locally: onFailure gets localized text and no request is sent.
			if (SelmeVelDM.TimeDM.GetRemainingTime(liveEventMarathon.CloseAt) == TimeSpan.Zero) {
				onFailure(LocaleDM.GetText("event_marathon", "ui_event_marathon_failure_message_1"));
				return;
			}
			var request = new SelmeVel.Structure.EntryLiveEventMarathonRequest(
				eventMarathonId: liveEventMarathon.Id,
				difficulty: selectLiveDifficulty
			);

			// The first handler merges the returned user model through UserModelDiffDM before
			// calling onSuceess, so the user's marathon record, with its new status and
			// difficulty, is current when the callback runs. The second handler passes the
			// server's ErrorKey to onFailure as it is. onFailure can therefore receive either
			// localized text or a key.
			new SelmeVel.SVAPI.EntryLiveEventMarathon()
				.Send(
					req: request,
					onSuccess1: (SelmeVel.Structure.UserModelResponse res) => {
						SelmeVelDM.UserModelDiffDM.UpdateUserModel(res.UserModel);
						onSuceess();
					},
					onSuccess2: (SelmeVel.Structure.LiveEventMarathonRecoverableExceptionResponse res) => {
						onFailure(res.ErrorKey);
					}
				);
		}

		/// <summary>
		/// ライブイベントの情報を取得する
		/// </summary>
		/// <param name="onSuccess">On success.</param>
		/// <param name="onFailure">On failure.</param>
		public static void FetchLiveEvent(Action onSuccess, Action onFailure) {
			// Picks the first event, in LiveEventList order, whose EndAt is still ahead. Events
			// whose remaining time is zero are skipped. If none is running, onFailure runs and no
			// request is made.
			var liveEvent = SelmeVel.State.Inst.LiveEventList.FirstOrDefault(m => SelmeVelDM.TimeDM.GetRemainingTime(m.EndAt) > TimeSpan.Zero);

			if (liveEvent == null) {
				onFailure();
				return;
			}

			// Hands the chosen event to the cached fetch, which may answer from stored state
			// without any request.
			FetchLiveEventMarathon(liveEvent, onSuccess, onFailure);
		}

		/// <summary>
		/// ライブイベントのランキング情報を取得する
		/// </summary>
		public static void FetchLiveEventRanking(Action onSuccess, Action onFailure) {
			// Uses the same selection as FetchLiveEvent, but only to test that some event is still
			// running; the event itself is not used further.
			var liveEvent = SelmeVel.State.Inst.LiveEventList.FirstOrDefault(m => SelmeVelDM.TimeDM.GetRemainingTime(m.EndAt) > TimeSpan.Zero);
			if (liveEvent == null) {
				// Clears the stored marathon when nothing is running, so later reads see null
				// rather than an event that has ended.
				SelmeVel.State.Inst.LiveEventMarathon = null;
				onFailure();
				return;
			}

			// Refreshes only the ranking of the marathon already stored. When a request is needed
			// it reads LiveEventMarathon.Id, so FetchLiveEvent must have filled it earlier.
			FetchLiveEventMarathonRanking(onSuccess, onFailure);
		}

		/// <summary>
		/// 現在選択中の難易度を取得する
		/// </summary>
		public static LiveDifficulty GetEventDifficulty() {
			// Indexes the user's marathon record directly, so the record must already exist, for
			// example after a successful EventEntry.
			return SelmeVelDM.UserDM.UserEventMarathonById[SelmeVel.State.Inst.LiveEventMarathon.Id].Difficulty;
		}

		/// <summary>
		/// イベントのリタイア処理を行う.
		/// </summary>
		/// <param name="onSuccess">On success.</param>
		/// <param name="onFailure">On failure.</param>
		public static void EventRetire(Action onSuccess, Action onFailure) {
			var liveEventMarathon = SelmeVel.State.Inst.LiveEventMarathon;
			// Finds the live event whose EventId equals the marathon id; First requires such an
			// event in LiveEventList. The deadline here is that event's EndAt, whereas EventEntry
			// checks the marathon's CloseAt.
			var liveEvent = SelmeVel.State.Inst.LiveEventList.First(m => m.EventId == liveEventMarathon.Id);

			// With no time left the retire request is not sent, and onFailure runs without any
			// message.
			if (SelmeVelDM.TimeDM.GetRemainingTime(liveEvent.EndAt) == TimeSpan.Zero) {
				onFailure();
				return;
			}

			var request = new SelmeVel.Structure.RetireLiveEventMarathonRequest(
									 eventMarathonId: liveEventMarathon.Id
								 );

			// On success, the returned user model is merged before onSuccess so the retired state
			// shows in UserDM. A recoverable error calls onFailure, and the error key is not
			// passed on.
			new SelmeVel.SVAPI.RetireLiveEventMarathon()
				.Send(
					req: request,
					onSuccess1: (SelmeVel.Structure.UserModelResponse res) => {
						SelmeVelDM.UserModelDiffDM.UpdateUserModel(res.UserModel);
						onSuccess();
					},
					onSuccess2: (SelmeVel.Structure.LiveEventMarathonRecoverableExceptionResponse res) => {
						onFailure();
					}
				);
		}

		/// <summary>
		/// ライブイベントの残り時間テキストを返す
		/// </summary>
		public static string GetLiveEventTimeLeft() {
			// Adds one minute minus one second before dividing, so a partial unit rounds up when
			// the timestamps are whole seconds. For example, if NumberOfSecondInAMinute is 60 and
			// 90 seconds remain, the value is 149, and 149 / 60 shows 2 minutes. With 30 seconds
			// left the value is 89, which shows 1 minute.
			var closeLiveEventMarathonLeftSecond = SelmeVel.State.Inst.LiveEventMarathon.CloseAt - SelmeVel.Clock.Timestamp.Value + Constant.NumberOfSecondInAMinute - 1;

			// The thresholds are tested from largest to smallest, so the first match picks the
			// coarsest unit. At a month or more, a fixed text with no number is shown.
			if (closeLiveEventMarathonLeftSecond >= Constant.NumberOfSecondInAMonth) {
				return LocaleDM.GetText("event_marathon", "ui_event_marathon_event_time_left_1");
			} else if (closeLiveEventMarathonLeftSecond >= Constant.NumberOfSecondInADay) {
				// For days and hours the added minute barely moves the value, so the quotient
				// still drops any partial day or hour.
				var day = closeLiveEventMarathonLeftSecond / Constant.NumberOfSecondInADay;
				return LocaleDM.GetText("event_marathon", "ui_event_marathon_event_time_left_2", new object[] { day });
			} else if (closeLiveEventMarathonLeftSecond >= Constant.NumberOfSecondInAnHour) {
				var hour = closeLiveEventMarathonLeftSecond / Constant.NumberOfSecondInAnHour;
				return LocaleDM.GetText("event_marathon", "ui_event_marathon_event_time_left_3", new object[] { hour });
			} else if (closeLiveEventMarathonLeftSecond >= Constant.NumberOfSecondInAMinute) {
				var minute = closeLiveEventMarathonLeftSecond / Constant.NumberOfSecondInAMinute;
				return LocaleDM.GetText("event_marathon", "ui_event_marathon_event_time_left_4", new object[] { minute });
			}

			// Returns null when the adjusted value is below one minute, which happens once no time
			// remains before CloseAt. Callers must handle the null.
			return null;
		}

		/// <summary>
		/// ルーターで弾かれたときの表示
		/// </summary>
		public static string GetLiveEventCloseText() {
			return LocaleDM.GetText("event_marathon", "ui_event_marathon_event_closed_message");
		}

		/// <summary>
		/// イベントが開催ならTrue返す
		/// </summary>
		public static bool IsLiveEventOpen() {
			// Open means CloseAt is strictly later than the client clock; at the exact CloseAt
			// second the event counts as closed.
			return SelmeVel.State.Inst.LiveEventMarathon.CloseAt > SelmeVel.Clock.Timestamp.Value;
		}

		/// <summary>
		/// イベントの期限を過ぎていればTrue
		/// </summary>
		public static bool IsLiveEventExpired() {
			// Expiry uses LimitAt, a separate timestamp from CloseAt, and counts the exact LimitAt
			// second as expired. When LimitAt is later than CloseAt, an event can be closed but
			// not yet expired.
			return SelmeVel.State.Inst.LiveEventMarathon.LimitAt <= SelmeVel.Clock.Timestamp.Value;
		}

		/// <summary>
		/// ライブイベントの基本情報を取得する
		/// </summary>
		/// <returns>The live event info.</returns>
		public static LiveEventInfo GetLiveEventInfo() {
			// Takes the event with the latest EndAt from the whole list, whether ended or not, so
			// LiveEventList must not be empty. The title, background path and BGM cue come from
			// that event; the description is a fixed localized text.
			var liveEvent = SelmeVel.State.Inst.LiveEventList.OrderByDescending(m => m.EndAt).First();
			var liveEventMarathon = SelmeVel.State.Inst.LiveEventMarathon;
			return new LiveEventInfo(
				title: liveEvent.Title,
				description: LocaleDM.GetText("event_marathon", "ui_event_marathon_top_description"),
				eventBackgroundPath: liveEvent.BackgroundAssetPath,
				eventBgm: SoundCueInfo.SelmeVelCreate(liveEvent.BgmCueName)
			);
		}

		/// <summary>
		/// ライブイベントのユーザー情報を取得する
		/// </summary>
		public static LiveEventUserInfo GetLiveEventUserInfo() {
			var liveEventMarathon = SelmeVel.State.Inst.LiveEventMarathon;
			// The user's marathon record, or null when there is none; every later use below copes
			// with null.
			var userEventMarathon = SelmeVelDM.UserDM.UserEventMarathonById.ContainsKey(liveEventMarathon.Id) ? SelmeVelDM.UserDM.UserEventMarathonById[liveEventMarathon.Id] : null;
			// The user's own ranking row must exist, since First throws without it. Its Point and
			// Ranking drive every rank, reward and badge decision below.
			var myRanking = liveEventMarathon.RankingUserList.First(m => m.UserId == SelmeVelDM.UserDM.UserId);
			// Builds one row per item reward. A card is named from rarity text, idol name and card
			// name inside a card template; any other item uses its IItem name.
			var rewardList = liveEventMarathon.PointRewardItemList.Select(m => {
				IItem iitem = SelmeVelDM.ItemDM.ToIItem(m.Item);
				string itemName = iitem.Name;
				if (m.Item.ItemType == ItemType.Card) {
					var cardMasterData = CardMaster.Get(m.Item.ItemId.Value);
					var idolMasterData = IdolMaster.Get(cardMasterData.IdolId);
					var rarityMasterData = CardRaritySettingMaster.Get(cardMasterData.Rarity);
					itemName = LocaleDM.GetText("event_marathon", "ui_event_marathon_live_event_user_info_9", new object[] {
						SelmeVelDM.ItemDM.GetCardItemNameWithRarity(rarityMasterData.RarityText, idolMasterData.Name, cardMasterData.Name)
					});
				}
				return new LiveEventRewardInfo(point: m.PointCount, name: itemName, reward: iitem);
			}).Concat(liveEventMarathon.PointRewardStoryList.Select(m => {
				var storyEventItemName = LocaleDM.GetText("event_marathon", "ui_event_marathon_point_reward_story_name", new object[] { m.EpisodeNo });
				return new LiveEventRewardInfo(point: m.PointCount, name: storyEventItemName, reward: new RewardItem(name: storyEventItemName, thumbnailAssetPath: Constant.StoryEventItemThumbnailAssetPath, unit: "", amount: 0, inlineImageTag: ""));
			})).OrderBy(m => m.EventPointInt).ToList();

			// The next reward is the first, by ascending points, whose threshold is strictly above
			// the user's points. For example, with rewards at 100, 500 and 1000 and a user at 600
			// points, it is the 1000 reward, and nextRewardPoint becomes 400. At 1000 points or
			// more it is null.
			var nextPointReward = rewardList.FirstOrDefault(m => m.EventPointInt > myRanking.Point);

			// The current mission is resolved only when the record exists and has a
			// CurrentMissionId. First then requires that id to be present in MissionList.
			var eventMissionStatus = userEventMarathon?.CurrentMissionId != null ?
				liveEventMarathon.MissionList.First(m => m.Id == userEventMarathon.CurrentMissionId) : null;

			// Takes the first ranking reward, in list order, whose BorderPoint is at or below the
			// user's points, so which tier is found depends on the order the server sends.
			var rankingRewardRange = liveEventMarathon.RankingRewardList.FirstOrDefault(m => m.BorderPoint <= myRanking.Point);

			// The stored difficulty is shown only once the user has entered or has at least one
			// clear; otherwise the selection stays at Easy.
			var selectDifficulty = LiveDifficulty.Easy;
			if (userEventMarathon != null) {
				if (userEventMarathon.Status == EventMarathonStatus.Entrance || userEventMarathon.ClearCount > 0) {
					selectDifficulty = userEventMarathon.Difficulty;
				}
			}

			//報酬がカードだったら名前をつける
			var nextReward = "";

			// The card check finds the next reward in PointRewardItemList by point count, so a
			// story reward sharing its threshold with an item is described as that item. Both
			// branches cast Reward to RewardItem to read Unit. That cast holds for story rewards,
			// and for item rewards it requires ToIItem to return a RewardItem.
			if (nextPointReward != null) {
				var rewardInfo = liveEventMarathon.PointRewardItemList.FirstOrDefault(m => m.PointCount == nextPointReward.EventPointInt);
				if (rewardInfo != null && rewardInfo.Item.ItemType == ItemType.Card) {
					var cardMaster = CardMaster.Get(rewardInfo.Item.ItemId.Value);
					var idolMaster = IdolMaster.Get(cardMaster.IdolId);
					var cardRarityMaster = CardRaritySettingMaster.Get(cardMaster.Rarity);
					var cardItemName = SelmeVelDM.ItemDM.GetCardItemNameWithRarity(cardRarityMaster.RarityText, idolMaster.Name, cardMaster.Name);
					nextReward = LocaleDM.GetText("event_marathon", "ui_event_marathon_live_event_user_info_8", new object[] {
						LocaleDM.GetText("event_marathon", "ui_event_marathon_live_event_user_info_2", new object[]{ cardItemName,
							nextPointReward.Reward.Amount, ((RewardItem)nextPointReward.Reward).Unit })
					});
				}
				else {
					nextReward = LocaleDM.GetText("event_marathon", "ui_event_marathon_live_event_user_info_2", new object[]{ nextPointReward.Name,
						nextPointReward.Reward.Amount, ((RewardItem)nextPointReward.Reward).Unit });
				}
			}

			// At zero points the out-of-ranking text replaces the rank and the prize-range badge
			// is left empty. Mission text depends on the mission type: score rank shows the rank
			// name taken from Condition plus the count; full combo and just perfect show only the
			// count; any other type shows Condition and the count. Progress pairs the user's
			// CurrentMissionCount with the mission's Count.
			return new LiveEventUserInfo(
				currentRank: myRanking.Point > 0 ? LocaleDM.GetText("event_marathon", "ui_event_marathon_live_event_user_info_1", new object[] { myRanking.Ranking.ToString() }) : LocaleDM.GetText("event_marathon", "ui_event_marathon_out_of_ranking"),//圏外0
				rankBadgeText: rankingRewardRange != null && myRanking.Point > 0 ? LocaleDM.GetText("event_marathon", "ui_event_marathon_current_prize_range", new object[] { rankingRewardRange.RewardRange }) : string.Empty,
				eventPoint: myRanking.Point.ToString(),
				nextRewardPoint: nextPointReward != null ? (nextPointReward.EventPointInt - myRanking.Point).ToString() : "0",
				nextRewardText: nextReward,
				nextReward: nextPointReward != null ? nextPointReward.Reward : null,
				selectLiveDifficulty: selectDifficulty,
				rewardList: rewardList,
				eventMissionText: eventMissionStatus == null ? string.Empty : eventMissionStatus.MissionType == EventMarathonMissionType.ScoreRank ?
					LocaleDM.GetText("event_marathon", "ui_event_marathon_live_event_user_info_3", new object[]{
						SelmeVelDM.LiveDM.GetRankString((LiveScoreRank)eventMissionStatus.Condition.Value),eventMissionStatus.Count }) :
				eventMissionStatus.MissionType == EventMarathonMissionType.FullCombo ?
					LocaleDM.GetText("event_marathon", "ui_event_marathon_live_event_user_info_4", new object[]{eventMissionStatus.Count }) :
				eventMissionStatus.MissionType == EventMarathonMissionType.JustPerfect ?
					LocaleDM.GetText("event_marathon", "ui_event_marathon_live_event_user_info_5", new object[]{eventMissionStatus.Count }) :
					eventMissionStatus == null ? string.Empty : LocaleDM.GetText("event_marathon", "ui_event_marathon_live_event_user_info_6",
					new object[]{eventMissionStatus.Condition.Value,eventMissionStatus.Count}),
				eventMissionProgress: eventMissionStatus == null ? string.Empty : LocaleDM.GetText("event_marathon", "ui_event_marathon_live_event_user_info_7",
						new object[]{SelmeVelDM.UserDM.UserEventMarathonById.ContainsKey(liveEventMarathon.Id) ?
							SelmeVelDM.UserDM.UserEventMarathonById[liveEventMarathon.Id].CurrentMissionCount : 0, eventMissionStatus.Count})
			);
		}

		/// <summary>
		/// ライブイベントのユーザー情報をランキング報酬から取得する
		/// </summary>
		public static LiveEventUserInfo GetLiveEventUserInfoFromRankingReward() {
			// Slim variant that fills only rank, badge, points and difficulty. The next-reward
			// fields and RewardList are null and the mission texts are empty, so consumers must
			// accept those nulls.
			var liveEventMarathon = SelmeVel.State.Inst.LiveEventMarathon;
			var userEventMarathon = SelmeVelDM.UserDM.UserEventMarathonById.ContainsKey(liveEventMarathon.Id) ? SelmeVelDM.UserDM.UserEventMarathonById[liveEventMarathon.Id] : null;
			var myRanking = liveEventMarathon.RankingUserList.First(m => m.UserId == SelmeVelDM.UserDM.UserId);
			// The same first-match badge tier as in GetLiveEventUserInfo, read from the same
			// stored marathon.
			var rankingRewardRange = SelmeVel.State.Inst.LiveEventMarathon.RankingRewardList.FirstOrDefault(m => m.BorderPoint <= myRanking.Point);

			// The same difficulty rule as GetLiveEventUserInfo: the stored difficulty applies only
			// after entry or at least one clear.
			var selectDifficulty = LiveDifficulty.Easy;
			if (userEventMarathon != null) {
				if (userEventMarathon.Status == EventMarathonStatus.Entrance || userEventMarathon.ClearCount > 0) {
					selectDifficulty = userEventMarathon.Difficulty;
				}
			}

			return new LiveEventUserInfo(
				currentRank: myRanking.Point > 0 ? LocaleDM.GetText("event_marathon", "ui_event_marathon_user_info_from_ranking_reward_1", new object[] { myRanking.Ranking.ToString() }) : LocaleDM.GetText("event_marathon", "ui_event_marathon_out_of_ranking"),//圏外0
				rankBadgeText: rankingRewardRange != null && myRanking.Point > 0 ? LocaleDM.GetText("event_marathon", "ui_event_marathon_current_prize_range", new object[] { rankingRewardRange.RewardRange }) : string.Empty,
				eventPoint: myRanking.Point.ToString(),
				nextRewardPoint: null,
				nextRewardText: null,
				nextReward: null,
				selectLiveDifficulty: selectDifficulty,
				rewardList: null,
				eventMissionText: string.Empty,
				eventMissionProgress: string.Empty
			);
		}

		/// <summary>
		/// ライブイベントのユーザー情報を選曲画面から取得する
		/// </summary>
		public static LiveEventUserInfo GetLiveEventUserInfoFromMusicSelect() {
			// Repeats the computation of GetLiveEventUserInfo with the music select text keys.
			// EventPoint and NextRewardPoint are put into localized templates here, and
			// NextRewardPoint shows 0 through its template once every reward is reached.
			var liveEventMarathon = SelmeVel.State.Inst.LiveEventMarathon;
			var userEventMarathon = SelmeVelDM.UserDM.UserEventMarathonById.ContainsKey(liveEventMarathon.Id) ? SelmeVelDM.UserDM.UserEventMarathonById[liveEventMarathon.Id] : null;
			var myRanking = liveEventMarathon.RankingUserList.First(m => m.UserId == SelmeVelDM.UserDM.UserId);
			var rewardList = liveEventMarathon.PointRewardItemList.Select(m => {
				IItem iitem = SelmeVelDM.ItemDM.ToIItem(m.Item);
				string itemName = iitem.Name;
				if (m.Item.ItemType == ItemType.Card) {
					var cardMasterData = CardMaster.Get(m.Item.ItemId.Value);
					var idolMasterData = IdolMaster.Get(cardMasterData.IdolId);
					var rarityMasterData = CardRaritySettingMaster.Get(cardMasterData.Rarity);
					itemName = LocaleDM.GetText("event_marathon", "ui_event_marathon_user_info_from_music_select_11", new object[] {
						SelmeVelDM.ItemDM.GetCardItemNameWithRarity(rarityMasterData.RarityText, idolMasterData.Name, cardMasterData.Name)
					});
				}
				return new LiveEventRewardInfo(point: m.PointCount, name: itemName, reward: iitem);
			}).Concat(liveEventMarathon.PointRewardStoryList.Select(m => {
				var storyEventItemName =LocaleDM.GetText("event_marathon", "ui_event_marathon_point_reward_story_name", new object[] { m.EpisodeNo });
				return new LiveEventRewardInfo(point: m.PointCount, name: storyEventItemName, reward: new RewardItem(name: storyEventItemName, thumbnailAssetPath: Constant.StoryEventItemThumbnailAssetPath, unit: "", amount: 0, inlineImageTag: ""));
			})).OrderBy(m => m.EventPointInt).ToList();

			// Example: with rewards at 100 and 500 and a user at 100 points, the result is the 500
			// reward, because a threshold equal to the user's points counts as already reached.
			var nextPointReward = rewardList.FirstOrDefault(m => m.EventPointInt > myRanking.Point);

			var eventMissionStatus = userEventMarathon?.CurrentMissionId != null ?
				liveEventMarathon.MissionList.First(m => m.Id == userEventMarathon.CurrentMissionId) : null;

			var rankingRewardRange = SelmeVel.State.Inst.LiveEventMarathon.RankingRewardList.FirstOrDefault(m => m.BorderPoint <= myRanking.Point);

			var selectDifficulty = LiveDifficulty.Easy;
			if (userEventMarathon != null) {
				if (userEventMarathon.Status == EventMarathonStatus.Entrance || userEventMarathon.ClearCount > 0) {
					selectDifficulty = userEventMarathon.Difficulty;
				}
			}

			var nextReward = "";

			if (nextPointReward != null) {
				var rewardInfo = liveEventMarathon.PointRewardItemList.FirstOrDefault(m => m.PointCount == nextPointReward.EventPointInt);
				if (rewardInfo != null && rewardInfo.Item.ItemType == ItemType.Card) {
					var cardMaster = CardMaster.Get(rewardInfo.Item.ItemId.Value);
					var idolMaster = IdolMaster.Get(cardMaster.IdolId);
					var cardRarityMaster = CardRaritySettingMaster.Get(cardMaster.Rarity);
					var cardItemName = SelmeVelDM.ItemDM.GetCardItemNameWithRarity(cardRarityMaster.RarityText, idolMaster.Name, cardMaster.Name);
					// Card rewards use a music-select wrapper around the shared reward text, while
					// other rewards use the shared text alone.
					nextReward = LocaleDM.GetText("event_marathon", "ui_event_marathon_user_info_from_music_select_10", new object[] {
						LocaleDM.GetText("event_marathon", "ui_event_marathon_live_event_user_info_2", new object[]{ cardItemName,
							nextPointReward.Reward.Amount, ((RewardItem)nextPointReward.Reward).Unit })
					});
				}
				else {
					nextReward = LocaleDM.GetText("event_marathon", "ui_event_marathon_live_event_user_info_2", new object[]{ nextPointReward.Name,
						nextPointReward.Reward.Amount, ((RewardItem)nextPointReward.Reward).Unit });
				}
			}

			// Points are passed as numbers into templates here, unlike the plain ToString used on
			// the top screen.
			return new LiveEventUserInfo(
				currentRank: myRanking.Point > 0 ? LocaleDM.GetText("event_marathon", "ui_event_marathon_user_info_from_music_select_1", new object[] { myRanking.Ranking.ToString() }) : LocaleDM.GetText("event_marathon", "ui_event_marathon_out_of_ranking"),//圏外0
				rankBadgeText: rankingRewardRange != null && myRanking.Point > 0 ? LocaleDM.GetText("event_marathon", "ui_event_marathon_current_prize_range", new object[] { rankingRewardRange.RewardRange }) : string.Empty,
				eventPoint: LocaleDM.GetText("event_marathon", "ui_event_marathon_user_info_from_music_select_2", new object[] { myRanking.Point }),
				nextRewardPoint: LocaleDM.GetText("event_marathon", "ui_event_marathon_user_info_from_music_select_3", new object[] { nextPointReward != null ? nextPointReward.EventPointInt - myRanking.Point : 0 }),
				nextRewardText: nextReward,
				nextReward: nextPointReward != null ? nextPointReward.Reward : null,
				selectLiveDifficulty: selectDifficulty,
				rewardList: rewardList,
				eventMissionText: eventMissionStatus == null ? string.Empty : eventMissionStatus.MissionType == EventMarathonMissionType.ScoreRank ?
					LocaleDM.GetText("event_marathon", "ui_event_marathon_user_info_from_music_select_5", new object[]{
						SelmeVelDM.LiveDM.GetRankString((LiveScoreRank)eventMissionStatus.Condition.Value),eventMissionStatus.Count }) :
				eventMissionStatus.MissionType == EventMarathonMissionType.FullCombo ?
					LocaleDM.GetText("event_marathon", "ui_event_marathon_user_info_from_music_select_6", new object[]{eventMissionStatus.Count }) :
				eventMissionStatus.MissionType == EventMarathonMissionType.JustPerfect ?
					LocaleDM.GetText("event_marathon", "ui_event_marathon_user_info_from_music_select_7", new object[]{eventMissionStatus.Count }) :
					eventMissionStatus == null ? string.Empty : LocaleDM.GetText("event_marathon", "ui_event_marathon_user_info_from_music_select_8", new object[]{eventMissionStatus.Condition.Value,eventMissionStatus.Count}),
				eventMissionProgress: eventMissionStatus == null ? string.Empty : LocaleDM.GetText("event_marathon", "ui_event_marathon_user_info_from_music_select_9", new object[]{SelmeVelDM.UserDM.UserEventMarathonById.ContainsKey(liveEventMarathon.Id) ? SelmeVelDM.UserDM.UserEventMarathonById[liveEventMarathon.Id].CurrentMissionCount : 0, eventMissionStatus.Count})
			);
		}

		/// <summary>
		/// ランキング上位ユーザーが参加しているイベント情報を取得する
		/// </summary>
		public static LiveEventRankingUserInfo GetLiveEventRankingUserInfo() {
			var liveEventMarathon = SelmeVel.State.Inst.LiveEventMarathon;
			var myRanking = liveEventMarathon.RankingUserList.First(m => m.UserId == SelmeVelDM.UserDM.UserId);
			// The thumbnail card is the user card that UserCardId4 of the main deck refers to. The
			// deck and the card must exist in UserDM, and that slot must hold a value.
			var mainDeckId = SelmeVelDM.UserDM.UserDeckById[SelmeVelDM.UserDM.MainDeckId].UserCardId4.Value;
			var userCard = SelmeVelDM.UserDM.UserCardById[mainDeckId];


			// CurrentRank keeps the raw Ranking number even when the user has no points.
			// CurrentRankUnit formats the same number with the common ranking template.
			return new LiveEventRankingUserInfo(
				currentRank: myRanking.Ranking
				, currentRankUnit: LocaleDM.GetText("common", "ui_View_Common_UserRanking_UserRanking_1", new object[] { myRanking.Ranking.ToString() })
				, userCardThumbnail: new CardThumbnailLite(userCard.CardMasterId, userCard.Level, userCard.CurrentCardImageStep, userCard.Grade)
			);
		}

		/// <summary>
		/// ランキング報酬リスト情報を取得する
		/// </summary>
		public static IList<LiveEventRankingRewardInfo> GetLiveEventRankingRewardInfoList() {
			var liveEventMarathon = SelmeVel.State.Inst.LiveEventMarathon;
			var myRanking = liveEventMarathon.RankingUserList.First(m => m.UserId == SelmeVelDM.UserDM.UserId);
			var rankingRewardList = SelmeVel.State.Inst.LiveEventMarathon.RankingRewardList;
			// The user's tier is found once: the first reward, in list order, whose BorderPoint is
			// at or below the user's points.
			var rankingRewardRange = rankingRewardList.FirstOrDefault(m => m.BorderPoint <= myRanking.Point);
			// Each tier's upper rank is one past the previous tier's BorderRanking, and the first
			// tier starts at 1, so the list must be ordered by rank. For example, borders 10, 100
			// and 0 give tiers 1–10 and 11–100, then a tier with BorderRanking 0 that uses the
			// open-ended text, has no border text, and gets upper 101 and lower 0.
			return rankingRewardList.Select((v, i) => {
				var rankingRangeString = v.BorderRanking > 0 ?
																 LocaleDM.GetText("event_marathon", "ui_event_marathon_ranking_reward_info_1", new object[] {
																	 i == 0 ? "1" : (rankingRewardList[i - 1].BorderRanking + 1).ToString(), v.BorderRanking }) :
																 LocaleDM.GetText("event_marathon", "ui_event_marathon_ranking_reward_info_2");
				var upperRank = i == 0 ? 1 : rankingRewardList[i - 1].BorderRanking + 1;
				var lowerRank = v.BorderRanking;
				var borderText = v.BorderRanking > 0 ? LocaleDM.GetText("event_marathon", "ui_event_marathon_ranking_reward_info_3", new object[] { v.BorderRanking, v.BorderPoint.ToString() }) : string.Empty;
				var rewardRange = LocaleDM.GetText("event_marathon", "ui_event_marathon_ranking_reward_info_4", new object[] { v.RewardRange });
				// The user's tier is marked by comparing RewardRange values. It is never marked
				// while the user has zero points.
				var inUser = rankingRewardRange != null && myRanking.Point > 0 && rankingRewardRange.RewardRange == v.RewardRange;
				return new LiveEventRankingRewardInfo(rankText: rankingRangeString, upperRank: upperRank, lowerRank: lowerRank, borderText: borderText, rankBadge: rewardRange, inUser: inUser, itemList: v.ItemList);
			}).ToList();
		}

		/// <summary>
		/// ライブイベントのポイントリストを取得する
		/// </summary>
		public static IList<LiveEventRankingUser> GetLiveEventTopList() {
			var liveEventMarathon = SelmeVel.State.Inst.LiveEventMarathon;
			var myRanking = liveEventMarathon.RankingUserList.First(m => m.UserId == SelmeVelDM.UserDM.UserId);
			var rankingUserList = SelmeVel.State.Inst.LiveEventMarathon.RankingUserList;
			// The card-to-idol and idol-to-colour lookups are built from the full master tables on
			// every call. ToDictionary requires the ids to be unique.
			var idolIdByCardId = CardMaster.Select().ToDictionary(m => m.Id, m => m.IdolId);
			var themeColorByIdolId = IdolMaster.Select().ToDictionary(m => m.Id, m => new RGBA(m.ThemeColor));
			// Take runs before Where, so the top limit is applied first and zero-point rows are
			// dropped afterwards. The stored sort puts users with points first, so zero-point rows
			// fall at the tail, and the result can be shorter than the limit.
			return rankingUserList.Take(Constant.LiveEventMarathonRankingTopLimitSize).Where(m => m.Point > 0).Select(m => {
				// The user's own row is built from local deck, card and idol data rather than from
				// the ranking entry's leader fields, while rank and points come from the ranking
				// entry. The card's idol must have a UserIdolByIdolId record.
				if (m.UserId == SelmeVelDM.UserDM.UserId) {
					var mainDeckId = SelmeVelDM.UserDM.UserDeckById[SelmeVelDM.UserDM.MainDeckId].UserCardId4.Value;
					var userCard = SelmeVelDM.UserDM.UserCardById[mainDeckId];
					var userCardIdolIdMaster = idolIdByCardId[userCard.CardMasterId];
					var userIdol = SelmeVelDM.UserDM.UserIdolByIdolId[userCardIdolIdMaster];
					return new LiveEventRankingUser(
						isUser: true,
						eventRank: LocaleDM.GetText("event_marathon", "ui_event_marathon_ranking_user_1", new object[] { myRanking.Ranking }),
						eventPoint: myRanking.Point.ToString(),
						rankingUser: new RankingUser(
							userId: SelmeVelDM.UserDM.UserId,
							name: SelmeVelDM.UserDM.Name,
							level: SelmeVelDM.UserDM.Level,
							lastLogin: string.Empty,
							leaderSkill: string.Empty, //リーダースキルない
							leaderCardThumbnail: new CardThumbnailLite(userCard.CardMasterId, userCard.Level, userCard.CurrentCardImageStep, userCard.Grade),
							leaderThemeColor: themeColorByIdolId[userIdol.IdolId],
							leaderLoveLevel: userIdol.LoveLevel,
							isFriend: false
						)
					);
				}

				// Other users' leader card, level, image step, grade and love level come from
				// their ranking entry. Their leader card id must exist in CardMaster for the
				// colour lookup.
				return new LiveEventRankingUser(
					isUser: false,
					eventRank: LocaleDM.GetText("event_marathon", "ui_event_marathon_ranking_user_1", new object[] { m.Ranking }),
					eventPoint: m.Point.ToString(),
					rankingUser: new RankingUser(
						userId: m.UserId,
						name: m.Name,
						level: m.Level,
						lastLogin: string.Empty,  //ランキングにある情報以外はべつでリクエストがあると思うので空文字であける
						leaderSkill: string.Empty,
						leaderCardThumbnail: new CardThumbnailLite(m.MainDeckLeaderCardId, m.MainDeckLeaderCardLevel, m.MainDeckLeaderCardImageStep, m.MainDeckLeaderCardGrade),
						leaderThemeColor: themeColorByIdolId[idolIdByCardId[m.MainDeckLeaderCardId]],
						leaderLoveLevel: m.MainDeckLeaderCardIdolLoveLevel,
						isFriend: m.IsFriend
					)
				);
			}).ToList();
		}

		/// <summary>
		/// ランキングユーザー周辺情報を取得する
		/// </summary>
		public static IList<LiveEventRankingUser> GetLiveEventUserPeripheralList() {
			var liveEventMarathon = SelmeVel.State.Inst.LiveEventMarathon;
			var myRanking = liveEventMarathon.RankingUserList.First(m => m.UserId == SelmeVelDM.UserDM.UserId);
			var rankingUserList = SelmeVel.State.Inst.LiveEventMarathon.RankingUserList;
			var idolIdByCardId = CardMaster.Select().ToDictionary(m => m.Id, m => m.IdolId);
			var themeColorByIdolId = IdolMaster.Select().ToDictionary(m => m.Id, m => new RGBA(m.ThemeColor));

			// The window is measured by position in the sorted list, not by Ranking value.
			var myRankingIndex = rankingUserList.FindIndex(m => m.UserId == SelmeVelDM.UserDM.UserId);

			// Keeps rows whose index lies within AroundLimitSize of the user's index on either
			// side, and drops zero-point rows other than the user's own. For example, with the
			// user at index 20 and a size of 5, indexes 15 to 25 are kept, at most 11 rows.
			return rankingUserList.Where((m, i) =>
				(m.Point > 0 || m.UserId == SelmeVelDM.UserDM.UserId) && myRankingIndex - Constant.LiveEventMarathonRankingAroundLimitSize <= i && i <= myRankingIndex + Constant.LiveEventMarathonRankingAroundLimitSize).Select(m => {

					if (m.UserId == SelmeVelDM.UserDM.UserId) {
						var mainDeckId = SelmeVelDM.UserDM.UserDeckById[SelmeVelDM.UserDM.MainDeckId].UserCardId4.Value;
						var userCard = SelmeVelDM.UserDM.UserCardById[mainDeckId];
						var userCardIdolIdMaster = idolIdByCardId[userCard.CardMasterId];
						var userIdol = SelmeVelDM.UserDM.UserIdolByIdolId[userCardIdolIdMaster];
						// The user's own row can survive the filter with zero points, so it shows
						// the out-of-ranking text in that case instead of a rank.
						return new LiveEventRankingUser(
							isUser: true,
							eventRank: myRanking.Point > 0 ? LocaleDM.GetText("event_marathon", "ui_event_marathon_ranking_user_1", new object[] { myRanking.Ranking }) : LocaleDM.GetText("event_marathon", "ui_event_marathon_out_of_ranking"),
							eventPoint: myRanking.Point.ToString(),
							rankingUser: new RankingUser(
								userId: SelmeVelDM.UserDM.UserId,
								name: SelmeVelDM.UserDM.Name,
								level: SelmeVelDM.UserDM.Level,
								lastLogin: string.Empty,
								leaderSkill: string.Empty, //リーダースキルない
								leaderCardThumbnail: new CardThumbnailLite(userCard.CardMasterId, userCard.Level, userCard.CurrentCardImageStep, userCard.Grade),
								leaderThemeColor: themeColorByIdolId[userIdol.IdolId],
								leaderLoveLevel: userIdol.LoveLevel,
								isFriend: false
							)
						);
					}

					// Only rows with points pass the filter besides the user, so other rows show
					// their rank directly.
					return new LiveEventRankingUser(
						isUser: false,
						eventRank: LocaleDM.GetText("event_marathon", "ui_event_marathon_ranking_user_1", new object[] { m.Ranking }),
						eventPoint: m.Point.ToString(),
						rankingUser: new RankingUser(
							userId: m.UserId,
							name: m.Name,
							level: m.Level,
							lastLogin: string.Empty,
							leaderSkill: string.Empty,
							leaderCardThumbnail: new CardThumbnailLite(m.MainDeckLeaderCardId, m.MainDeckLeaderCardLevel, m.MainDeckLeaderCardImageStep, m.MainDeckLeaderCardGrade),
							leaderThemeColor: themeColorByIdolId[idolIdByCardId[m.MainDeckLeaderCardId]],
							leaderLoveLevel: m.MainDeckLeaderCardIdolLoveLevel,
							isFriend: m.IsFriend
						)
					);
				}).ToList();
		}

		/// <summary>
		/// ライブイベントのポイントリストを取得する
		/// </summary>
		public static IList<LiveEventRankingUser> GetLiveEventFriendList() {
			var liveEventMarathon = SelmeVel.State.Inst.LiveEventMarathon;
			var myRanking = liveEventMarathon.RankingUserList.First(m => m.UserId == SelmeVelDM.UserDM.UserId);
			var rankingUserList = SelmeVel.State.Inst.LiveEventMarathon.RankingUserList;
			var idolIdByCardId = CardMaster.Select().ToDictionary(m => m.Id, m => m.IdolId);
			var themeColorByIdolId = IdolMaster.Select().ToDictionary(m => m.Id, m => new RGBA(m.ThemeColor));

			// Keeps the user and every entry flagged IsFriend, with no position limit. Friends
			// with zero points are kept too, and they show the out-of-ranking text.
			return rankingUserList.Where(m => m.UserId == SelmeVelDM.UserDM.UserId || m.IsFriend)
				.Select(m => {

					if (m.UserId == SelmeVelDM.UserDM.UserId) {
						var mainDeckId = SelmeVelDM.UserDM.UserDeckById[SelmeVelDM.UserDM.MainDeckId].UserCardId4.Value;
						var userCard = SelmeVelDM.UserDM.UserCardById[mainDeckId];
						var userCardIdolIdMaster = idolIdByCardId[userCard.CardMasterId];
						var userIdol = SelmeVelDM.UserDM.UserIdolByIdolId[userCardIdolIdMaster];
						return new LiveEventRankingUser(
							isUser: true,
							eventRank: myRanking.Point > 0 ? LocaleDM.GetText("event_marathon", "ui_event_marathon_ranking_user_1", new object[] { myRanking.Ranking }) : LocaleDM.GetText("event_marathon", "ui_event_marathon_out_of_ranking"),
							eventPoint: myRanking.Point.ToString(),
							rankingUser: new RankingUser(
								userId: SelmeVelDM.UserDM.UserId,
								name: SelmeVelDM.UserDM.Name,
								level: SelmeVelDM.UserDM.Level,
								lastLogin: string.Empty,
								leaderSkill: string.Empty,
								leaderCardThumbnail: new CardThumbnailLite(userCard.CardMasterId, userCard.Level, userCard.CurrentCardImageStep, userCard.Grade),
								leaderThemeColor: themeColorByIdolId[userIdol.IdolId],
								leaderLoveLevel: userIdol.LoveLevel,
								isFriend: false
							)
						);
					}

					// Every non-user row here was admitted by IsFriend, so isFriend is passed as
					// true.
					return new LiveEventRankingUser(
						isUser: false,
						eventRank: m.Point > 0 ? LocaleDM.GetText("event_marathon", "ui_event_marathon_ranking_user_1", new object[] { m.Ranking }) : LocaleDM.GetText("event_marathon", "ui_event_marathon_out_of_ranking"),
						eventPoint: m.Point.ToString(),
						rankingUser: new RankingUser(
							userId: m.UserId,
							name: m.Name,
							level: m.Level,
							lastLogin: string.Empty,
							leaderSkill: string.Empty,
							leaderCardThumbnail: new CardThumbnailLite(m.MainDeckLeaderCardId, m.MainDeckLeaderCardLevel, m.MainDeckLeaderCardImageStep, m.MainDeckLeaderCardGrade),
							leaderThemeColor: themeColorByIdolId[idolIdByCardId[m.MainDeckLeaderCardId]],
							leaderLoveLevel: m.MainDeckLeaderCardIdolLoveLevel,
							isFriend: true
						)
					);
				}).ToList();
		}

		/// <summary>
		/// ランキングの取得更新時間テキストを返す
		/// </summary>
		public static string GetFetchTimeText() {
			var liveEventMarathon = SelmeVel.State.Inst.LiveEventMarathon;
			// The next ranking refresh is due at the last update time plus the update interval;
			// remaining is the time left until then.
			var remaining = SelmeVelDM.TimeDM.GetRemainingTime(SelmeVel.State.Inst.LiveEventMarathonRankingUpdatedAt + Constant.LiveEventMarathonRankingUpdateInterval);

			// Once the event is no longer open, the result text is shown whatever the timer says.
			if (!IsLiveEventOpen()) {
				return LocaleDM.GetText("event_marathon", "ui_event_marathon_ranking_result_text");
			}

			if (remaining <= TimeSpan.Zero) {
				return LocaleDM.GetText("event_marathon", "ui_event_marathon_ranking_result_text");
			} else {
				// Minutes are rounded up so that a partial minute counts as one. For example, 90
				// seconds remaining is 1.5 minutes and shows 2.
				return LocaleDM.GetText("event_marathon", "ui_event_marathon_remaining_time_text", new object[] { (int)Math.Ceiling(remaining.TotalMinutes) });
			}
		}

		/// <summary>
		/// ランキングを取得できるかできないか、更新時間に更新間隔を足した時刻を過ぎていてイベント終了前の更新ならTrue返す
		/// </summary>
		public static bool IsRankingFetchable() {
			// Time left until the last ranking update plus the update interval.
			var remaining = SelmeVelDM.TimeDM.GetRemainingTime(SelmeVel.State.Inst.LiveEventMarathonRankingUpdatedAt + Constant.LiveEventMarathonRankingUpdateInterval);

			// Fetchable once the interval since the last update has fully passed, and only while
			// that update is earlier than CloseAt. This allows one more fetch after closing; after
			// it, UpdatedAt is at or past CloseAt and no further fetch is allowed.
			return remaining <= TimeSpan.Zero && SelmeVel.State.Inst.LiveEventMarathonRankingUpdatedAt < SelmeVel.State.Inst.LiveEventMarathon.CloseAt;
		}

		/// <summary>
		/// クリアしている最高難易度ライブを取得するがない場合は一番グリアできる難易度を返す
		/// </summary>
		public static LiveSelectDM.UserLive GetNextLive() {
			// The next live is the one whose LiveNo is one more than the user's
			// CurrentLiveClearNo; for example, after clearing live 2 it is live 3. The user must
			// have a marathon record.
			var liveEventMarathonLive = SelmeVel.State.Inst.LiveEventMarathon.LiveList.FirstOrDefault(x => x.LiveNo == SelmeVelDM.UserDM.UserEventMarathonById[SelmeVel.State.Inst.LiveEventMarathon.Id].CurrentLiveClearNo + 1);

			if (liveEventMarathonLive != null) {
				return new LiveSelectDM.UserLive(master: LiveMaster.Get(liveEventMarathonLive.LiveId), category: LiveCategory.EventMarathon);
			}
			else {
				// When no live has that number, for example after the last one is cleared, the
				// last entry of LiveList is used instead.
				return new LiveSelectDM.UserLive(master: LiveMaster.Get(SelmeVel.State.Inst.LiveEventMarathon.LiveList.Last().LiveId), category: LiveCategory.EventMarathon);
			}
		}

		/// <summary>
		/// クリアしている最高難易度のBGMを取得するがない場合は一番グリアできる難易度を返す
		/// </summary>
		public static SoundCueInfo GetNextLiveMusicCueInfo() {
			// Uses the same selection as GetNextLive but returns that live's preview cue.
			var liveEventMarathonLive = SelmeVel.State.Inst.LiveEventMarathon.LiveList.FirstOrDefault(x => x.LiveNo == SelmeVelDM.UserDM.UserEventMarathonById[SelmeVel.State.Inst.LiveEventMarathon.Id].CurrentLiveClearNo + 1);

			if (liveEventMarathonLive != null) {
				return SoundCueInfo.SelmeVelCreate(cueName: LiveMaster.Get(liveEventMarathonLive.LiveId).PreviewCueName);
			}
			else {
				return SoundCueInfo.SelmeVelCreate(cueName: LiveMaster.Get(SelmeVel.State.Inst.LiveEventMarathon.LiveList.Last().LiveId).PreviewCueName);
			}
		}

		/// <summary>
		/// ライブ選曲に必要な情報を返す
		/// </summary>
		public static LiveSelectDM.LiveIdentifer GetNextLiveIdentifer() {
			// Combines the next live with the user's stored difficulty, so it also needs the
			// user's marathon record.
			return new LiveSelectDM.LiveIdentifer(GetNextLive(), LiveCategory.EventMarathon, GetEventDifficulty());
		}

		/// <summary>
		/// ライブ画面へ遷移できるかできないかを判定する
		/// </summary>
		public static void IsPlayLiveMusic(LiveSelectDM.UserLive userLive, System.Action success, Action<string, string> limitFailure, Action<string, string> livePointFailure) {
			// The closed check runs first, so an ended event reports the expiry texts even when
			// live points are also short.
			if (!IsLiveEventOpen()) {
				limitFailure(GetLiveEventExpiredTitle(), GetLiveEventExpiredMessage());
				return;
			}
			// The cost is that of the event difficulty stored for the user, looked up in the
			// live's Difficulties. Live points equal to the cost are enough to play.
			if (SelmeVelDM.UserDM.GetLivePoint().LivePoint < userLive.Difficulties[GetEventDifficulty()].ConsumeLivePoint) {
				livePointFailure(LocaleDM.GetText("live", "ui_View_LivePrepare_LiveSelect_4"), LocaleDM.GetText("live", "ui_View_LivePrepare_LiveSelect_2"));
				return;
			}

			success();
		}
		#endregion

		#region private

		/// <summary>
		/// ライブマラソンイベントの取得を行う
		/// </summary>
		/// <param name="onSuccess">On success.</param>
		/// <param name="onFailure">On failure.</param>
		static void FetchLiveEventMarathon(SelmeVel.Structure.LiveEvent liveEvent, Action onSuccess, Action onFailure) {
			// Answers from stored state, without a request, when a marathon is already stored and
			// less than the update interval, in seconds, has passed since the last ranking update.
			if (SelmeVel.State.Inst.LiveEventMarathon != null && SelmeVelDM.TimeDM.GetElapsedTime(SelmeVel.State.Inst.LiveEventMarathonRankingUpdatedAt) < TimeSpan.FromSeconds(Constant.LiveEventMarathonRankingUpdateInterval)) {
				onSuccess();
				return;
			}

			var request = new SelmeVel.Structure.FetchLiveEventMarathonRequest(
				eventMarathonId: liveEvent.EventId
			);

			new SelmeVel.SVAPI.FetchLiveEventMarathon()
				.Send(
					req: request,
					onSuccess1: (SelmeVel.Structure.FetchLiveEventMarathonResponse res) => {
						// If the master data is not the latest, the response is dropped and
						// onFailure runs without any change to stored state.
						if (SelmeVel.MasterData.IsLatestAssetDb == false) {
							onFailure();
							return;
						}
						SelmeVel.State.Inst.LiveEventMarathon = res.LiveEventMarathon;
						// The ranking list is re-sorted before it is stored: users with points
						// first, then by Ranking ascending, then the current user ahead of others
						// with equal values, then friends. The slicing in GetLiveEventTopList and
						// GetLiveEventUserPeripheralList depends on this order.
						SelmeVel.State.Inst.LiveEventMarathon.RankingUserList = res.LiveEventMarathon.RankingUserList.OrderByDescending(m => m.Point > 0).ThenBy(m => m.Ranking).ThenByDescending(m => m.UserId == SelmeVelDM.UserDM.UserId).ThenByDescending(m => m.IsFriend).ToList();
						// The update time comes from the client clock and feeds the refresh checks
						// in this class.
						SelmeVel.State.Inst.LiveEventMarathonRankingUpdatedAt = SelmeVel.Clock.Timestamp.Value;
						onSuccess();

					}, onSuccess2: (SelmeVel.Structure.LiveEventMarathonRecoverableExceptionResponse res) => {
						// A recoverable error clears the stored marathon, so the getters here need
						// a new successful fetch before use.
						SelmeVel.State.Inst.LiveEventMarathon = null;
						onFailure();
					}
				);
		}

		/// <summary>
		/// ライブマラソンランキングだけを取得する
		/// </summary>
		static void FetchLiveEventMarathonRanking(Action onSuccess, Action onFailure) {
			// Unlike FetchLiveEventMarathon, this cache check needs no stored marathon, only a
			// recent update time.
			if (SelmeVelDM.TimeDM.GetElapsedTime(SelmeVel.State.Inst.LiveEventMarathonRankingUpdatedAt) < TimeSpan.FromSeconds(Constant.LiveEventMarathonRankingUpdateInterval)) {
				onSuccess();
				return;
			}

			var request = new SelmeVel.Structure.FetchLiveEventMarathonRankingRequest(
				eventMarathonId: SelmeVel.State.Inst.LiveEventMarathon.Id
			);

			new SelmeVel.SVAPI.FetchLiveEventMarathonRanking()
				.Send(
					req: request,
					onSuccess1: (SelmeVel.Structure.FetchLiveEventMarathonRankingResponse res) => {
						// Only the reward tiers and the ranking list are replaced; other marathon
						// fields stay as last fetched. The ranking list gets the same sort as a
						// full fetch.
						SelmeVel.State.Inst.LiveEventMarathonRankingUpdatedAt = SelmeVel.Clock.Timestamp.Value;
						SelmeVel.State.Inst.LiveEventMarathon.RankingRewardList = res.RankingRewardList;
						SelmeVel.State.Inst.LiveEventMarathon.RankingUserList = res.RankingUserList.OrderByDescending(m => m.Point > 0).ThenBy(m => m.Ranking).ThenByDescending(m => m.UserId == SelmeVelDM.UserDM.UserId).ThenByDescending(m => m.IsFriend).ToList();
						onSuccess();

					},
					onSuccess2: (SelmeVel.Structure.LiveEventMarathonRecoverableExceptionResponse res) => {
						// A recoverable error clears the whole stored marathon, not only its
						// ranking.
						SelmeVel.State.Inst.LiveEventMarathon = null;
						onFailure();
					}
				);
		}
		#endregion

		#region LiveEvent基本情報
		/// <summary>
		/// ライブイベントの基本情報を保存するクラス
		/// </summary>
		public class LiveEventInfo {
			/// <summary>
			/// Holds values taken from the event chosen in GetLiveEventInfo. The setters are
			/// private, so instances are fixed after construction.
			/// </summary>
			public LiveEventInfo(string title, string description, string eventBackgroundPath, SoundCueInfo eventBgm) {
				Title = title;
				Description = description;
				EventBackgroundPath = eventBackgroundPath;
				EventBgm = eventBgm;
			}

			/// <summary>
			/// タイトル
			/// </summary>
			/// <value>The title.</value>
			public string Title { get; private set; }

			/// <summary>
			/// 説明文
			/// </summary>
			/// <value>The description.</value>
			public string Description { get; private set; }

			/// <summary>
			/// 背景アセットパス
			/// </summary>
			/// <value>The event background path.</value>
			public string EventBackgroundPath { get; private set; }

			/// <summary>
			/// BGMの情報
			/// </summary>
			/// <value>The event bgm.</value>
			public SoundCueInfo EventBgm { get; private set; }
		}
		#endregion

		#region ライブイベントのユーザー情報を取得する
		/// <summary>
		/// ライブイベントのユーザー情報
		/// </summary>
		public class LiveEventUserInfo {
			/// <summary>
			/// Every field is display text except NextReward, SelectLiveDifficulty and RewardList.
			/// The three builders fill them differently, and the ranking-reward builder leaves the
			/// next-reward fields and RewardList null.
			/// </summary>
			public LiveEventUserInfo(string currentRank, string rankBadgeText, string eventPoint, string nextRewardPoint, string nextRewardText, IItem nextReward, LiveDifficulty selectLiveDifficulty, IList<LiveEventRewardInfo> rewardList, string eventMissionText, string eventMissionProgress) {
				CurrentRank = currentRank;
				RankBadgeText = rankBadgeText;
				EventPoint = eventPoint;
				NextRewardPoint = nextRewardPoint;
				NextRewardText = nextRewardText;
				NextReward = nextReward;
				SelectLiveDifficulty = selectLiveDifficulty;
				RewardList = rewardList;
				EventMissionText = eventMissionText;
				EventMissionProgress = eventMissionProgress;
			}

			/// <summary>
			/// 現在の順位.
			/// </summary>
			/// <value>The current rank.</value>
			public string CurrentRank { get; private set; }

			/// <summary>
			/// 現在最終獲得可能な業績. 文章てきなもの。
			/// </summary>
			/// <value>The rank badge text.</value>
			public string RankBadgeText { get; private set; }

			/// <summary>
			/// イベントポイント
			/// </summary>
			/// <value>The event point.</value>
			public string EventPoint { get; private set; }

			/// <summary>
			/// あと何ポイント必要か
			/// </summary>
			/// <value>The next reward point.</value>
			public string NextRewardPoint { get; private set; }

			/// <summary>
			/// ポイントで獲得できる報酬名
			/// </summary>
			public string NextRewardText { get; private set; }

			/// <summary>
			///ポイント獲得できる報酬
			/// </summary>
			/// <value>The next reward.</value>
			public IItem NextReward { get; private set; }

			/// <summary>
			/// 選択している難易度
			/// </summary>
			/// <value>The select live difficulty.</value>
			public LiveDifficulty SelectLiveDifficulty { get; private set; }

			/// <summary>
			/// ポイント報酬リスト
			/// </summary>
			/// <value>The reward list.</value>
			public IList<LiveEventRewardInfo> RewardList { get; private set; }

			/// <summary>
			/// イベントミッション内容
			/// </summary>
			/// <value>The event mission text.</value>
			public string EventMissionText { get; private set; }

			/// <summary>
			/// イベントミッション進行状況（3/3）みたいな。
			/// </summary>
			/// <value>The event mission progress.</value>
			public string EventMissionProgress { get; private set; }


		}
		#endregion

		#region ランキング上位ユーザーが参加しているイベント情報を取得する
		/// <summary>
		/// ランキング上位ユーザーが参加しているイベント情報
		/// </summary>
		public class LiveEventRankingUserInfo {
			/// <summary>
			/// Keeps the raw rank number alongside the same number formatted with its unit.
			/// </summary>
			public LiveEventRankingUserInfo(int currentRank, string currentRankUnit, CardThumbnailLite userCardThumbnail) {
				CurrentRank = currentRank;
				CurrentRankUnit = currentRankUnit;
				UserCardThumbnail = userCardThumbnail;
			}

			/// <summary>
			/// 自身の順位
			/// </summary>
			/// <value>The current rank.</value>
			public int CurrentRank { get; private set; }

			/// <summary>
			/// 自身の順位単位付き
			/// </summary>
			/// <value>The current rank unit.</value>
			public string CurrentRankUnit { get; private set; }

			/// <summary>
			/// ユーザーのサムネイル
			/// </summary>
			/// <value>The user card thumbnail.</value>
			public CardThumbnailLite UserCardThumbnail { get; private set; }
		}
		#endregion

		#region ポイント報酬リスト情報を取得する
		/// <summary>
		/// ポイント報酬リスト情報
		/// </summary>
		public class LiveEventRewardInfo {
			public LiveEventRewardInfo(int point, string name, IItem reward) {

				// Reads the user's ranking entry from shared state during construction, so a
				// marathon must be stored and contain the user.
				var ranking = SelmeVel.State.Inst.LiveEventMarathon.RankingUserList.First(m => m.UserId == SelmeVelDM.UserDM.UserId);
				// Completed when the required points are at or below the user's points; for
				// example, a 500-point reward counts as completed at exactly 500.
				IsCompleted = point <= ranking.Point;
				Name = name;
				EventPoint = point.ToString();
				// The integer copy is what the builders sort and compare on; EventPoint is only
				// its display text.
				EventPointInt = point;
				Reward = reward;
			}

			/// <summary>
			/// 完了しているか
			/// </summary>
			/// <value><c>true</c> if this instance is completed; otherwise, <c>false</c>.</value>
			public bool IsCompleted { get; private set; }

			/// <summary>
			/// ポイント報酬ネーム　「Story-001」
			/// </summary>
			/// <value>The name.</value>
			public string Name { get; private set; }

			/// <summary>
			/// 必要ポイント
			/// </summary>
			/// <value>The event point.</value>
			public string EventPoint { get; private set; }

			/// <summary>
			/// 必要ポイントInt
			/// </summary>
			/// <value>The event point.</value>
			public int EventPointInt { get; private set; }


			/// <summary>
			/// 報酬
			/// </summary>
			/// <value>The reward.</value>
			public IItem Reward { get; private set; }
		}
		#endregion

		#region ランキング報酬リスト情報を取得する
		/// <summary>
		/// ランキング報酬リスト情報
		/// </summary>
		public class LiveEventRankingRewardInfo {
			public LiveEventRankingRewardInfo(string rankText, int upperRank, int lowerRank, string borderText, string rankBadge, bool inUser, List<SelmeVel.Structure.Item> itemList) {
				RankText = rankText;
				UpperRank = upperRank;
				LowerRank = lowerRank;
				BorderText = borderText;
				RankBadge = rankBadge;
				InUser = inUser;
				// Each structure item becomes an EventReward, which separates cards from other
				// items.
				RewardList = itemList.Select(i => new LiveEventDM.EventReward(i)).ToList();
			}

			/// <summary>
			///ランク文字列　「圏外」とか１位とか　キーの役割ももつ
			/// </summary>
			/// <value>The rank text.</value>
			public string RankText { get; private set; }
			/// <summary>
			///ランク　最小
			/// </summary>
			/// <value>The rank.</value>
			public int UpperRank { get; private set; }

			/// <summary>
			///ランク　最大
			/// </summary>
			/// <value>The rank.</value>
			public int LowerRank { get; private set; }

			/// <summary>
			///ランクボーダー文章
			/// </summary>
			/// <value>The border text.</value>
			public string BorderText { get; private set; }

			/// <summary>
			/// ランク表示バッジ
			/// </summary>
			/// <value>The rank badge.</value>
			public string RankBadge { get; private set; }

			/// <summary>
			/// ユーザーがこの報酬ランクにはいってしるかどうか
			/// </summary>
			/// <value><c>true</c> if the user is in this rank; otherwise, <c>false</c>.</value>
			public bool InUser { get; private set; }

			/// <summary>
			/// 報酬リスト
			/// </summary>
			/// <value>The reward list.</value>
			public IList<EventReward> RewardList { get; private set; }
		}
		#endregion


		#region 報酬item
		/// <summary>
		/// Holds one ranking reward in one of two forms, chosen by item type: a card gets a
		/// thumbnail in Card, and any other type gets an IItem in Item, leaving the other property
		/// null.
		/// </summary>
		public class EventReward {
			public EventReward(SelmeVel.Structure.Item item) {
				if (item.ItemType == ItemType.Card) {
					// Card thumbnails use level 1 and the first image step. ItemId and Grade must
					// hold values for card items.
					Card = new CardThumbnailLite(item.ItemId.Value, 1, Penguin.DM.Dbapi.CardImageStep.Step1, item.Grade.Value);
				}
				else {
					// Non-card items are converted through ItemDM, the same conversion used for
					// point reward rows.
					Item = SelmeVelDM.ItemDM.ToIItem(item);
				}
			}

			/// <summary>
			/// アイテム
			/// </summary>
			/// <value>The item.</value>
			public IItem Item { get; private set; }

			/// <summary>
			/// カード
			/// </summary>
			/// <value>The card.</value>
			public CardThumbnailLite Card { get; private set; }
		}
		#endregion

		#region ランキングユーザー

		/// <summary>
		/// ランキングに載っているユーザー情報
		/// </summary>
		public class LiveEventRankingUser {
			/// <summary>
			/// Pairs the display strings for rank and points with the user data. IsUser marks the
			/// current user's own row.
			/// </summary>
			public LiveEventRankingUser(bool isUser, string eventRank, string eventPoint, IUserBasic rankingUser) {
				IsUser = isUser;
				EventRank = eventRank;
				EventPoint = eventPoint;
				RankingUser = rankingUser;
			}

			/// <summary>
			/// ユーザー本人かどうか
			/// </summary>
			/// <value>The is user.</value>
			public bool IsUser { get; private set; }

			/// <summary>
			/// ユーザーの順位
			/// </summary>
			/// <value>The event rank.</value>
			public string EventRank { get; private set; }

			/// <summary>
			/// ユーザーのポイント
			/// </summary>
			/// <value>The event point.</value>
			public string EventPoint { get; private set; }

			/// <summary>
			/// ランキングユーザー
			/// </summary>
			public IUserBasic RankingUser { get; private set; }
		}
		/// <summary>
		/// ランキング用のユーザー情報 SelmeVel.Structure.LiveEventMarathonRankingUser のViewModel的な役割
		/// </summary>
		public class RankingUser : IUserBasic {
			/// <summary>
			/// Every builder in this class passes empty strings for LastLogin and LeaderSkill, and
			/// IsFriend is false on the current user's own row.
			/// </summary>
			public RankingUser(int userId, string name, int level, string lastLogin, string leaderSkill, CardThumbnailLite leaderCardThumbnail, RGBA leaderThemeColor, int leaderLoveLevel, bool isFriend) {
				UserId = userId;
				Name = name;
				Level = level;
				LastLogin = lastLogin;
				LeaderSkill = leaderSkill;
				LeaderCardThumbnail = leaderCardThumbnail;
				LeaderThemeColor = leaderThemeColor;
				LeaderLoveLevel = leaderLoveLevel;
				IsFriend = isFriend;
			}

			/// <summary>
			/// ユーザーID
			/// </summary>
			/// <value>The user identifier.</value>
			public int UserId { get; private set; }

			/// <summary>
			/// ユーザー名
			/// </summary>
			/// <value>The name.</value>
			public string Name { get; private set; }

			/// <summary>
			/// ユーザーのレベル
			/// </summary>
			/// <value>The level.</value>
			public int Level { get; private set; }

			/// <summary>
			/// 最終ログイン
			/// </summary>
			/// <value>The last login.</value>
			public string LastLogin { get; private set; }

			/// <summary>
			/// すでにないリーダースキル
			/// </summary>
			/// <value>The leader skill.</value>
			public string LeaderSkill { get; private set; }

			/// <summary>
			/// フレンドかどうか
			/// </summary>
			/// <value><c>true</c> if this instance is friend; otherwise, <c>false</c>.</value>
			public bool IsFriend { get; private set; }

			/// <summary>
			/// リーダー・カード
			/// </summary>
			/// <value>The leader card.</value>
			public CardThumbnailLite LeaderCardThumbnail { get; private set; }

			/// <summary>
			/// リーダー・アイドルカラー
			/// </summary>
			/// <value>The leader card color.</value>
			public RGBA LeaderThemeColor { get; private set; }

			/// <summary>
			/// リーダー・アイドル好感度
			/// </summary>
			/// <value>The leader love level.</value>
			public int LeaderLoveLevel { get; private set; }
		}
		#endregion
	}
}
