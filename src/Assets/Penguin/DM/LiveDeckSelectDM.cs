/*
 * Supplies the live deck-select screen with localized text, voice cues, the stored deck mode,
 * per-deck ability and rank-score figures, and the request that starts a live. LiveStart writes
 * auto mode and the LP magnification into State.Inst.PrevLiveInfo before sending the request, and
 * IsAutoMode and GetLivePointMagnification read those values back later. The start request goes to
 * one of three API calls depending on the live category. On success the response's notes and
 * tap-score values become a new State.Inst.LivePerformanceState, and then the caller's success
 * callback runs. Campaign and event-marathon failures reach the caller as localized error text.
 */
using Jackpot;
using SelmeVel;
using SelmeVel.Structure;
using Penguin.DM.Dbapi;
using Penguin.DM.SelmeVelDM;
using System;
using System.Collections.Generic;
using System.Linq;
using SelmeVel.SVAPI;
using UnityEngine;

namespace Penguin.DM {
	public class LiveDeckSelectDM {
		public static string ChangeCardDuringAutoDisabledTitle { get { return LocaleDM.GetText("live", "ui_View_LivePrepare_LiveDeckSelect_5"); } }

		public static string ChangeCardDuringAutoDisabledText {
			get { return LocaleDM.GetText("live", "ui_View_LivePrepare_LiveDeckSelect_6"); }
		}

		public static SoundCueInfo CueInfoBeforeLiveSE { get { return SoundDM.GetCueInfo(SoundEvent.LiveBefore); } }

		public static string AisacNameBeforeLiveSE {
			get { return "Any"; }
		}

		/// <summary>
		/// When local storage holds no mode, Constant.DeckModeDefault is used. The stored int is
		/// cast straight back to DeckMode, matching the int that UpdateDeckMode writes.
		/// </summary>
		public static DeckMode GetDeckMode() {
			int? mode = PeLocalStorage.LiveDeckMode;
			return (DeckMode)(mode ?? (int)Constant.DeckModeDefault);
		}

		public static SoundCueInfo GetChangeDeckVoice(Deck deck) {
			return GetDeckVoice(deck, VoiceScene.LiveDeckChange);
		}

		public static SoundCueInfo GetLiveStartVoice(Deck deck) {
			return GetDeckVoice(deck, VoiceScene.LiveStart);
		}

		public static void UpdateDeckMode(DeckMode deckMode) {
			PeLocalStorage.LiveDeckMode = (int)deckMode;
		}

		/// <summary>
		/// This reflects the last live started through LiveStart, not the choice currently on
		/// screen.
		/// </summary>
		public static bool IsAutoMode() {
			return State.Inst.PrevLiveInfo.PrevLiveAutoMode;
		}

		/// <summary>
		/// This is the ratio LiveStart stored: consumed LP divided by the difficulty's base LP.
		/// </summary>
		public static int GetLivePointMagnification() {
			return State.Inst.PrevLiveInfo.PrevLiveLivePointMagnification;
		}

		/// <summary>
		/// Each deck is paired with its position, and the position of the first deck whose
		/// UserDeckId equals UserDM.MainDeckId is returned. Decks with a null UserDeckId never
		/// match. For ids [3, 7, 9] and MainDeckId 7 the result is 1. If no deck matches, First
		/// throws InvalidOperationException.
		/// </summary>
		public static int GetMainDeckIndex(IList<Deck> decks) {
			return decks.Select((d, i) => new Jackpot.Tuple<int, Deck>(i, d))
				.Where(d => d.Item2.UserDeckId == UserDM.MainDeckId && d.Item2.UserDeckId != null)
				.Select(d => d.Item1)
				.First();
		}

		public static Deck GetRecommendDeck(LiveSelectDM.LiveIdentifer liveIdentifer) {
			return DeckDM.GetRecommendDeck(liveIdentifer);
		}

		public static LiveDeckSelectDetail GetDeckSelectDetail(Deck deck,
			LiveSelectDM.LiveIdentifer liveIdentifer, LiveSupporterSelectDM.LiveSupporter liveSupporter) {
			return new LiveDeckSelectDetail(deck, liveIdentifer, liveSupporter);
		}

		/// <summary>
		/// Holds the figures shown in the deck detail dialog, all computed once in the constructor
		/// from the deck, the live and the supporter.
		/// </summary>
		public class LiveDeckSelectDetail {
			public LiveDeckSelectDetail(Deck deck, LiveSelectDM.LiveIdentifer liveIdentifer,
				LiveSupporterSelectDM.LiveSupporter liveSupporter) {
				int liveId = liveIdentifer.Live.LiveId;
				LiveDifficulty liveDifficulty = liveIdentifer.Difficulty;
				CardAbilities = new Dictionary<CardAbilityType, int>();
				CardAbilities.Add(CardAbilityType.Ability1, deck.Ability1);
				CardAbilities.Add(CardAbilityType.Ability2, deck.Ability2);
				CardAbilities.Add(CardAbilityType.Ability3, deck.Ability3);
				CardTotalAbility = deck.TotalAbility;

				DeckDM.CardBonusParam bonusParam = DeckDM.GetDeckBonusParam(deck, liveIdentifer, liveSupporter);
				AttributeMatchingBonus = bonusParam.AttributeMatchingBonus;
				IdolMatchingBonus = bonusParam.IdolMatchingBonus;
				EventBonus = bonusParam.EventBonus;
				SkillBonus = bonusParam.LeaderSkillBonus;
				// TotalAbility is the deck's own total plus the attribute, event, idol and
				// leader-skill bonuses that DeckDM computes for this live and supporter.
				TotalAbility = CardTotalAbility + AttributeMatchingBonus +
					EventBonus + IdolMatchingBonus + SkillBonus;

				// The stage-4 combo condition and the perfect tap rate for this difficulty form
				// the divisor shared by every rank threshold below.
				int liveDifficultyId = LiveDifficultyMaster.Get(liveId, liveDifficulty).Id;
				int comboCount = LiveAchievementConditionMaster.Get(liveDifficultyId,
					LiveAchievementType.Combo, LiveAchievementStage.Stage4).Condition;
				int rate = LiveTapAccuracyMapMaster.Get(liveIdentifer.Difficulty, LiveTapAccuracy.Perfect).Rate;
				// Each rank threshold is the master score condition × 100000 / (combo × rate). The
				// 100000L makes the product a long, so it does not overflow int before the
				// division. For example, condition 500000, combo 500 and rate 100 give 5e10 /
				// 50000 = 1,000,000. A zero combo or rate throws DivideByZeroException.
				RankSScore = (int)(100000L * LiveScoreConditionMaster.Get(liveDifficultyId, LiveScoreRank.RankS).Condition / (comboCount * rate));
				RankAScore = (int)(100000L * LiveScoreConditionMaster.Get(liveDifficultyId, LiveScoreRank.RankA).Condition / (comboCount * rate));
				RankBScore = (int)(100000L * LiveScoreConditionMaster.Get(liveDifficultyId, LiveScoreRank.RankB).Condition / (comboCount * rate));
				RankCScore = (int)(100000L * LiveScoreConditionMaster.Get(liveDifficultyId, LiveScoreRank.RankC).Condition / (comboCount * rate));
				RankDScore = (int)(100000L * LiveScoreConditionMaster.Get(liveDifficultyId, LiveScoreRank.RankD).Condition / (comboCount * rate));

				SelectMusicDetail = new LiveMusicDetail(liveIdentifer);
			}

			public int TotalAbility { get; private set; }

			public int CardTotalAbility { get; private set; }

			public Dictionary<CardAbilityType, int> CardAbilities { get; private set; }

			public int AttributeMatchingBonus { get; private set; }

			public int IdolMatchingBonus { get; private set; }

			public int EventBonus { get; private set; }

			public int SkillBonus { get; private set; }

			public int RankDScore { get; private set; }

			public int RankCScore { get; private set; }

			public int RankBScore { get; private set; }

			public int RankAScore { get; private set; }

			public int RankSScore { get; private set; }

			public LiveMusicDetail SelectMusicDetail { get; private set; }
		}

		/// <summary>
		/// Attribute.Value throws InvalidOperationException if the live has no attribute.
		/// EventCardType is always null here.
		/// </summary>
		public class LiveMusicDetail {
			public LiveMusicDetail(LiveSelectDM.LiveIdentifer liveIdentifer) {
				Name = liveIdentifer.Live.Name;
				Singer = liveIdentifer.Live.Singer;
				Attribute = LiveAttributeSettingMaster.Get(liveIdentifer.Live.Attribute.Value).AttributeName;
				EventCardType = null;
			}

			public string Name { get; private set; }

			public string Singer { get; private set; }

			public string Attribute { get; private set; }

			public string EventCardType { get; private set; }
		}

		/// <summary>
		/// Returns one LP cost per entry of Constant.LivePointMagnificationList. A base cost of 10
		/// with magnifications [1, 2, 3] gives [10, 20, 30].
		/// </summary>
		public static List<int> GetSelectLivePointList(LiveSelectDM.LiveIdentifer liveIdentifer) {
			int consumeLivePoint = liveIdentifer.Live.Difficulties[liveIdentifer.Difficulty].ConsumeLivePoint;
			return Constant.LivePointMagnificationList.Select(s => s * consumeLivePoint).ToList();
		}

		public static bool IsLivePointEnough(int consumeLivePoint) {
			// The comparison is inclusive, so holding exactly the cost counts as enough.
			return UserDM.GetLivePoint().LivePoint >= consumeLivePoint;
		}

		public static void LiveStart(LiveSelectDM.LiveIdentifer liveIdentifer,
			LiveSupporterSelectDM.LiveSupporter liveSupporter, DeckMode deckMode, Deck selectedDeck,
			int consumeLivePoint, bool isAuto, Action onSuccess, Action<string> onCampaignFailure,
			Action<string> onEventFailure) {
			int liveId = liveIdentifer.Live.LiveId;
			LiveDifficulty liveDifficulty = liveIdentifer.Difficulty;
			LiveMaster.Row liveMaster = LiveMaster.Get(liveIdentifer.Live.LiveId);
			LiveDifficultyMaster.Row liveDifficultyMaster = LiveDifficultyMaster.Get(liveId, liveDifficulty);

			// Both supporter values stay null when no supporter is chosen. The skill id comes from
			// the master row of the supporter's leader card.
			int? selectSupporterUserId = null;
			int? supporterLeaderSkillId = null;
			if (liveSupporter != null) {
				selectSupporterUserId = liveSupporter.UserId;
				supporterLeaderSkillId = CardMaster.Get(liveSupporter.LeaderCardThumbnail.CardId).LeaderSkillId;
			}
			int? selectedDeckUserDeckId = selectedDeck.UserDeckId;
			List<int> selectedDeckUserCardIds = new List<int>();
			// Card ids are gathered only for a deck without a UserDeckId. A saved deck sends an
			// empty list together with its id.
			if (selectedDeckUserDeckId == null) {
				selectedDeckUserCardIds = selectedDeck.Cards
					.Select(c => c.CardThumbnail.UserCardId).ToList();
			}
			// These are written before the request, so they keep their new values even if the
			// request fails. The magnification uses integer division: 30 consumed over a base of
			// 10 gives 3.
			State.Inst.PrevLiveInfo.PrevLiveAutoMode = isAuto;
			State.Inst.PrevLiveInfo.PrevLiveLivePointMagnification = consumeLivePoint / liveDifficultyMaster.LivePoint;

			LiveStartSvapi(liveIdentifer.Category, liveId, liveDifficulty, consumeLivePoint, selectedDeck.UserDeckId,
				selectedDeckUserCardIds, selectSupporterUserId, supporterLeaderSkillId, isAuto,
				res => {
					// This callback runs only after the server accepts the start. It uses the
					// master rows and selections captured above.
					string bmsFile = liveMaster.CueName;
					// Each server note becomes a LiveLogicDM.NoteInfo, and the list is typed as
					// INoteInfo for the performance state.
					List<LiveLogicDM.INoteInfo> noteInfoList = res.NoteInfoList.Select(n =>
						new LiveLogicDM.NoteInfo(n.TapTime, n.TrackIndex, n.LongDuration, n.IsLongHead, n.IsLongTail,
							n.IsSynchro, n.IsSlide, n.SlideNoteIconType, n.SkillNoteType,
							n.NoteEffect)).ToList<LiveLogicDM.INoteInfo>();
					// Maps each score-up and tap-result type to the value the server returned, so
					// the performance logic can look them up by enum.
					var scoreUpInfo = new Dictionary<LiveScoreUpType, int> {
						{ LiveScoreUpType.ScoreUpMaxperfect, res.LiveTapInfo.ScoreUpMaxperfect },
						{ LiveScoreUpType.ScoreUpPerfect , res.LiveTapInfo.ScoreUpPerfect },
						{ LiveScoreUpType.ScoreUpGreat , res.LiveTapInfo.ScoreUpGreat },
						{ LiveScoreUpType.ScoreUpOk , res.LiveTapInfo.ScoreUpOk },
						{ LiveScoreUpType.ScoreUpMiss , res.LiveTapInfo.ScoreUpMiss },
						{ LiveScoreUpType.Maxperfect , res.LiveTapInfo.Maxperfect },
						{ LiveScoreUpType.Perfect , res.LiveTapInfo.Perfect },
						{ LiveScoreUpType.Great , res.LiveTapInfo.Great },
						{ LiveScoreUpType.Ok , res.LiveTapInfo.Ok },
						{ LiveScoreUpType.Miss , res.LiveTapInfo.Miss },
						{ LiveScoreUpType.Cutin , res.LiveTapInfo.Cutin },
						{ LiveScoreUpType.FullCombo , res.LiveTapInfo.FullCombo },
						{ LiveScoreUpType.LongNoteHold , res.LiveTapInfo.LongNoteHold }
					};

					// The new performance state is stored before onSuccess runs, so the success
					// handler can already read it.
					State.Inst.LivePerformanceState = new LivePerformanceState(
						new LivePerformanceNormal(liveMaster, liveDifficultyMaster,
							liveIdentifer.Category, bmsFile, res.TransactionId, noteInfoList, selectedDeck,
							liveSupporter, supporterLeaderSkillId, isAuto, scoreUpInfo, res.LiveTapInfo.PoorToGreatCount,
							res.LiveTapInfo.PoorToPerfectCount, State.Inst.PrevLiveInfo.PrevLiveLivePointMagnification));
					onSuccess();
				},
				res => { onCampaignFailure(LocaleDM.GetText(res.ErrorKey)); },
				res => { onEventFailure(LocaleDM.GetText(res.ErrorKey)); });
		}

		/// <summary>
		/// First throws if no card occupies the leader index. With an empty leader slot, the
		/// HashSet collects each distinct idol among the filled slots and the cue is chosen from
		/// that set. Otherwise the leader card's idol decides the cue.
		/// </summary>
		private static SoundCueInfo GetDeckVoice(Deck deck, VoiceScene voiceScene) {
			CardThumbnail leaderCardThumbnail = deck.Cards
				.Where(s => s.UserDeckCardIndexId == Constant.DeckLeaderCardIndexId).First().CardThumbnail;
			if (leaderCardThumbnail == null) {
				HashSet<int> idolIds = new HashSet<int>();
				foreach (var c in deck.Cards) {
					if (c.CardThumbnail != null) {
						idolIds.Add(CardMaster.Get(c.CardThumbnail.CardId).IdolId);
					}
				}

				return IdolVoiceDM.ChooseSoundCueInfo(voiceScene, idolIds);
			}
			else {
				int idolId = CardMaster.Get(leaderCardThumbnail.CardId).IdolId;
				return IdolVoiceDM.ChooseSoundCueInfo(voiceScene, idolId);
			}
		}

		public static bool IsEmptyDeck(Deck deck) {
			// Returns true when every slot lacks a thumbnail, and also when the deck has no slots
			// at all.
			return !deck.Cards.Any(c => c.CardThumbnail != null);
		}

		public static bool EnableAutoPlayByMaster(LiveSelectDM.LiveIdentifer liveIdentifer) {
			return LiveDifficultyMaster.Get(liveIdentifer.Live.LiveId, liveIdentifer.Difficulty).CanAutoPlay;
		}

		/// <summary>
		/// Auto play is allowed once any difficulty of this live has a clear count above zero, not
		/// only the selected difficulty. The difficulty ids form a deferred query that is
		/// enumerated again for each user entry Contains checks.
		/// </summary>
		public static bool EnableAutoPlayByClear(LiveSelectDM.LiveIdentifer liveIdentifer) {
			var difficultyIds = LiveDifficultyMaster.Select("WHERE live_id=?", liveIdentifer.Live.LiveId).Select(a => a.Id);
			return UserDM.UserLiveDifficultyById
				.Any(a => difficultyIds.Contains(a.Key) && (a.Value.ClearCount > 0));
		}

		public static bool EnableLivePointBoost(LiveSelectDM.LiveIdentifer liveIdentifer) {
			return LiveDifficultyMaster.Get(liveIdentifer.Live.LiveId, liveIdentifer.Difficulty).CanBoost;
		}

		/// <summary>
		/// The divisor is the larger of TotalAbility and the S-rank threshold, so the gauge reaches
		/// 1.0 at whichever is higher. With total 80000, S 100000 and current 50000 the result is
		/// 0.5. If both are zero, the float division yields Infinity, or NaN for a current value of
		/// zero.
		/// </summary>
		public static float GetAbilityGaugeValue(LiveDeckSelectDM.LiveDeckSelectDetail deckSelectDetail, int currentValue) {
			float maxSrankValue = deckSelectDetail.TotalAbility > deckSelectDetail.RankSScore ? deckSelectDetail.TotalAbility : deckSelectDetail.RankSScore;
			return currentValue / maxSrankValue;
		}

		public static string GetTransitionEffectAssetsPath() {
			return "Effects/LivePrepare/Prefabs/11110200";
		}

		public static string GetNoCenterSkillString() {
			return LocaleDM.GetText("live", "ui_View_LivePrepare_CenterCardInfo_1");
		}

		public static string GetGuestSupporterCenterSkillTitle() {
			return LocaleDM.GetText("live", "ui_View_LivePrepare_CenterCardInfo_2");
		}

		public static string GetFriendSupporterCenterSkillTitle() {
			return LocaleDM.GetText("live", "ui_View_LivePrepare_CenterCardInfo_3");
		}

		public static string GetDeckSelectTitle() {
			return LocaleDM.GetText("live", "ui_View_LivePrepare_LiveDeckSelect_1");
		}

		public static string GetDeckSelectDetail() {
			return LocaleDM.GetText("live", "ui_View_LivePrepare_LiveDeckSelect_4");
		}

		public static string GetConfirmTitle() {
			return LocaleDM.GetText("live", "ui_View_LivePrepare_LiveDeckSelect_7");
		}

		public static string GetLPShortageMessage() {
			return LocaleDM.GetText("live", "ui_View_LivePrepare_LiveSelect_2");
		}

		public static string GetLPShortageYesButtonText() {
			return LocaleDM.GetText("live", "ui_View_LivePrepare_LiveSelect_5");
		}

		public static string GetLPShortageNoButtonText() {
			return LocaleDM.GetText("live", "ui_View_LivePrepare_LiveSelect_6");
		}

		public static string GetLPBoostString(int boostMagnification) {
			return LocaleDM.GetText("live", "ui_View_LivePrepare_LPBoost", boostMagnification);
		}

		public static string GetLPBoostNoneString() {
			return LocaleDM.GetText("live", "ui_View_LivePrepare_LPBoostNone");
		}

		public static string GetLiveDeckSelectDetailDialogTitle() {
			return LocaleDM.GetText("live", "ui_View_LivePrepare_LiveDeckSelectDetailDialogTitle");
		}

		/// <summary>
		/// The needed LP is the magnification at boostIndex times the difficulty's base cost. The
		/// text key depends on whether the player holds at least that much, using the same
		/// inclusive test as IsLivePointEnough.
		/// </summary>
		public static string GetLivePointBoostString(LiveSelectDM.LiveIdentifer liveIdentifer, int boostIndex) {
			int livePointNeed = Constant.LivePointMagnificationList[boostIndex] *
				liveIdentifer.Live.Difficulties[liveIdentifer.Difficulty].ConsumeLivePoint;
			if (livePointNeed <= UserDM.GetLivePoint().LivePoint) {
				return LocaleDM.GetText("live", "ui_View_LivePrepare_LiveDeckSelect_8", livePointNeed);
			}
			else {
				return LocaleDM.GetText("live", "ui_View_LivePrepare_LiveDeckSelect_9", livePointNeed);
			}
		}

		public static string GetSingerString(string singer) {
			return LocaleDM.GetText("live", "ui_View_LivePrepare_LiveDeckSelectDetailDialogItem_1", singer);
		}

		/// <summary>
		/// Permanent and Campaign each have their own request, and any other category is sent as an
		/// event-marathon start using State.Inst.LiveEventMarathon.Id. The permanent request passes
		/// only a success handler, while the other two also pass their matching failure callbacks.
		/// </summary>
		private static void LiveStartSvapi(LiveCategory liveCategory, int liveId, LiveDifficulty liveDifficulty, int consumeLivePoint,
			int? selectedUserDeckId, List<int> recommandDeckCardIds, int? supporterUserId, int? supporterLeaderSkillId, bool isAuto,
			Action<StartLiveResponse> onSuccess, Action<StartLiveRecoverableExceptionResponse> onCampaignFailure, Action<StartLiveRecoverableExceptionResponse> onEventFailure) {
			if (liveCategory == LiveCategory.Permanent) {
                new StartLivePermanent().Send(
                    new StartLivePermanentRequest(liveId, liveDifficulty, consumeLivePoint, selectedUserDeckId,
                        recommandDeckCardIds, supporterUserId, supporterLeaderSkillId, isAuto),
                    res =>
                    {
                        onSuccess(res);
                    });
            } else if (liveCategory == LiveCategory.Campaign) {
                new StartLiveCampaign().Send(
                    new StartLiveCampaignRequest(liveId, liveDifficulty, consumeLivePoint,
                        selectedUserDeckId, recommandDeckCardIds, supporterUserId, supporterLeaderSkillId, isAuto),
                    res =>
                    {
                        onSuccess(res);
                    },
                    cres =>
                    {
                        onCampaignFailure(cres);
                    });
            } else {
                new StartLiveEventMarathon().Send(
                    new StartLiveEventMarathonRequest(liveId, liveDifficulty, consumeLivePoint,
                        selectedUserDeckId, recommandDeckCardIds, supporterUserId, supporterLeaderSkillId, isAuto,
                        State.Inst.LiveEventMarathon.Id),
                    res => {
                        onSuccess(res);
                    },
                    cres =>
                    {
                        onEventFailure(cres);
                    });
            }
		}
	}
}
