/*
 * Handles card level-up and skill level-up: listing the cards and exp items that can be used,
 * previewing the result, warning before the card is used, and sending the level-up request.
 * Campaigns fetched from the server feed both the home-screen campaign flag and the exp
 * multipliers. GetAcquiredExp, GetAcquiredSkillExp and the max-exp helpers are shared by the
 * warnings and by LevelUpPreview, so both use the same numbers. LevelUp reads the base card's
 * levels before sending and again after the user model is updated, and the difference picks the
 * voice, the level-up flags and any first-max-level reward.
 */
using System.Collections.Generic;
using System.Linq;
using Penguin.DM.Dbapi;
using Penguin.DM.SelmeVelDM;
using SelmeVel.SVAPI;
using SelmeVel.Structure;
using System;
using SelmeVel;

namespace Penguin.DM
{
	public static class CardLevelupDM
	{
		public static SoundCueInfo QueInfoPowerupEffect
		{
			get
			{
				return SoundDM.GetCueInfo(SoundEvent.PowerUpEffect);
			}
		}

		public static string PowerupEffectPath
		{
			get
			{
				return "Effects/Card/Prefabs/08110100";
			}
		}

		public static string[] LevelupEffectPaths
		{
			get
			{
				return new string[]
				{
					"Effects/Card/Prefabs/08110800",
					"Effects/Card/Prefabs/08110801",
					"Effects/Common/Prefabs/02110400"
				};
			}
		}

		public static string[] SkillLevelupEffectPaths
		{
			get
			{
				return new string[]
				{
					"Effects/Card/Prefabs/08110200",
					"Effects/Card/Prefabs/08110201",
					"Effects/Card/Prefabs/08110700"
				};
			}
		}

		/// <summary>
		/// Maps the response into local campaign objects and sets HomeState.IsLevelUpCampaign when
		/// any of them is active now for either card exp or skill exp. This happens before
		/// onSuccess is called, so the callback already sees the new flag.
		/// </summary>
		public static void FetchCardLevelUpCampaignList(Action<IList<CardLevelUpCampaign>> onSuccess)
		{
			new CardFetchLevelUpCampaignList().Send(delegate(CardLevelUpCampaignListResponse res)
			{
				List<CardLevelUpCampaign> campaigns = (from c in res.Campaigns
					select new CardLevelUpCampaign(c)).ToList<CardLevelUpCampaign>();
				if (CardLevelupDM.IsLevelUpEvent(campaigns) || CardLevelupDM.IsSkillLevelUpEvent(campaigns))
				{
					State.Inst.HomeState.IsLevelUpCampaign = true;
				}
				else
				{
					State.Inst.HomeState.IsLevelUpCampaign = false;
				}
				onSuccess(campaigns);
			});
		}

		/// <summary>
		/// A campaign counts only while Clock.Timestamp is set and lies strictly between StartAt
		/// and EndAt, and only if its CardExpFactor is positive. A timestamp equal to StartAt or
		/// EndAt does not count.
		/// </summary>
		public static bool IsLevelUpEvent(IEnumerable<CardLevelUpCampaign> campaigns)
		{
			return campaigns.Any((CardLevelUpCampaign c) => Clock.Timestamp != null && c.StartAt < Clock.Timestamp.GetValueOrDefault() && Clock.Timestamp != null && Clock.Timestamp.GetValueOrDefault() < c.EndAt && c.CardExpFactor > 0);
		}

		/// <summary>
		/// Same time window as IsLevelUpEvent, but it checks SkillLevelUpRateFactor.
		/// </summary>
		public static bool IsSkillLevelUpEvent(IEnumerable<CardLevelUpCampaign> campaigns)
		{
			return campaigns.Any((CardLevelUpCampaign c) => Clock.Timestamp != null && c.StartAt < Clock.Timestamp.GetValueOrDefault() && Clock.Timestamp != null && Clock.Timestamp.GetValueOrDefault() < c.EndAt && c.SkillLevelUpRateFactor > 0);
		}

		/// <summary>
		/// True if the card is below the max level for its rarity and grade. It is also true if the
		/// skill level is below the rarity's MaxSkillLevel and the card has a follower or leader
		/// skill. A card with neither skill can only qualify through its level.
		/// </summary>
		public static bool CanLevelUpOrSkillUp(int userCardId)
		{
			UserCard userCard = UserDM.UserCardById[userCardId];
			CardMaster.Row cardMasterRow = CardMaster.Get(userCard.CardMasterId);
			CardRaritySettingMaster.Row cardRaritySettingMasterRow = CardRaritySettingMaster.Get(cardMasterRow.Rarity);
			bool result = userCard.SkillLevel < cardRaritySettingMasterRow.MaxSkillLevel;
			if (cardMasterRow.FollowerSkillId == null && cardMasterRow.LeaderSkillId == null)
			{
				result = false;
			}
			return userCard.Level < CardLevelupDM.GetMaxLevel(userCardId) || result;
		}

		/// <summary>
		/// Fixed cap of 10 consumed cards, returned as a constant and not read from master data.
		/// </summary>
		public static int GetMaxConsumedCard()
		{
			return 10;
		}

		public static CardImage GetBaseCardImage(int baseUserCardId)
		{
			UserCard userCard = UserDM.UserCardById[baseUserCardId];
			return new CardImage(userCard.CardMasterId, userCard.CurrentCardImageStep);
		}

		/// <summary>
		/// Only items with a positive amount are sent. The levels are read before Send so they can
		/// be compared with the levels after the server's user model is applied.
		/// </summary>
		public static void LevelUp(int baseUserCardId, IList<int> userCardIds, IList<ICardExpItem> cardExpItems, Action<SoundCueInfo, bool, bool, RewardEffectDM.RewardEffectInfo> onSuccess)
		{
			List<SelmeVel.Structure.CardExpItem> consumedCardExpItems = (from item in cardExpItems
				where item.Amount != null && item.Amount.GetValueOrDefault() > 0
				select new SelmeVel.Structure.CardExpItem(item.CardExpItemMasterId, (item.Amount == null) ? 0 : item.Amount.Value)).ToList<SelmeVel.Structure.CardExpItem>();
			int cardLevelBeforeLevelUp = UserDM.UserCardById[baseUserCardId].Level;
			int skillLevelBeforeLevelUp = UserDM.UserCardById[baseUserCardId].SkillLevel;
			new CardLevelUpCard().Send(new CardLevelUpCardRequest(baseUserCardId, userCardIds.ToList<int>(), consumedCardExpItems), delegate(UserModelResponse res)
			{
				// The current model is copied before UpdateUserModel replaces it. The info
				// trigger, the max-level reward check and the tutorial check all compare against
				// this copy.
				UserModel beforeUserModel = new UserModel(State.Inst.UserModel);
				UserModelDiffDM.UpdateUserModel(res.UserModel);
				InfoTriggerCoreDM.SetInfoTrigger(beforeUserModel);
				int cardLevelAfterLevelUp = UserDM.UserCardById[baseUserCardId].Level;
				int skillLevelAfterLevelUp = UserDM.UserCardById[baseUserCardId].SkillLevel;
                
                RewardEffectDM.RewardEffectInfo maxLevelRewardInfo = null;
                int cardMasterId = UserDM.UserCardById[baseUserCardId].CardMasterId;
                // The reward is built only when MaxLevelCount for this card master goes from 0 to
                // 1, so it appears only the first time that card reaches max level. Otherwise
                // maxLevelRewardInfo stays null.
                if (State.Inst.UserModel.UserCardUniqueByCardId[cardMasterId].MaxLevelCount == 1 && beforeUserModel.UserCardUniqueByCardId[cardMasterId].MaxLevelCount == 0)
				{
                    CardMaster.Row cardMasterRow = CardMaster.Get(cardMasterId);
                    IdolMaster.Row idolMasterRow = IdolMaster.Get(cardMasterRow.IdolId);
				    CardRaritySettingMaster.Row cardRaritySettingMasterRow = CardRaritySettingMaster.Get(cardMasterRow.Rarity);
                    string itemName = ItemDM.GetCardItemNameWithRarity(cardRaritySettingMasterRow.RarityText, idolMasterRow.Name, cardMasterRow.Name);
                    maxLevelRewardInfo = new RewardEffectDM.RewardEffectInfo(LocaleDM.GetText("card", "card_levelup_max_level_reward", itemName, Constant.CardMaxLevelRewardSnsCoin), Constant.SnsCoinThumbnailAssetPath);
				}

				// The voice is null when neither level rose. The two bools report whether card
				// level and skill level went up.
				onSuccess(CardLevelupDM.GetLevelUpVoice(baseUserCardId, cardLevelBeforeLevelUp, cardLevelAfterLevelUp, skillLevelBeforeLevelUp, skillLevelAfterLevelUp), cardLevelBeforeLevelUp < cardLevelAfterLevelUp, skillLevelBeforeLevelUp < skillLevelAfterLevelUp, maxLevelRewardInfo);

				// Runs after onSuccess, and only on the response that first sets the card level-up
				// tutorial flag.
				if (beforeUserModel.UserStatus.TutorialMainPlayCardLevelUp == false && UserDM.TutorialMainPlayCardLevelUp)
				{
					AppsFlyer.SendTutorialAppsFlyer();
				}
			});
		}

		public static CardLevelupDM.LevelUpPreview GetLevelUpPreview(int baseUserCardId, IList<int> userCardIds, IList<ICardExpItem> cardExpItems, IList<CardLevelUpCampaign> campaigns)
		{
			return new CardLevelupDM.LevelUpPreview(baseUserCardId, userCardIds, cardExpItems, campaigns);
		}

		/// <summary>
		/// Lists every master exp item with the owned amount, capped at Constant.DisplayMaxCardExp.
		/// Items the user does not own get 0 and are then filtered out, so only owned items with a
		/// positive amount remain.
		/// </summary>
		public static IList<ICardExpItem> GetCardExpItems()
		{
			return (from x in (from s in CardExpItemMaster.Select(string.Empty, new object[0])
				select new CardExpItem(s, UserDM.UserCardExpItemById.ContainsKey(s.Id) ? (UserDM.UserCardExpItemById[s.Id].Amount > Constant.DisplayMaxCardExp ? Constant.DisplayMaxCardExp : UserDM.UserCardExpItemById[s.Id].Amount) : 0))
			where x.Amount != null && x.Amount.GetValueOrDefault() > 0
			select x).ToList<ICardExpItem>();
		}

		public static bool IsLevelUpItem(ICardExpItem cardExpItem)
		{
			return cardExpItem != null && cardExpItem.CardExp > 0;
		}

		public static bool IsSkillUpItem(ICardExpItem cardExpItem)
		{
			return cardExpItem != null && cardExpItem.FollowerSkillExp > 0;
		}

		/// <summary>
		/// The loss warning is always first. The others are added for consumed cards with rarity
		/// value 30 or more, grade 2 or more, the same card master as the base, or resulting card
		/// or skill exp above the cap. userCards is a deferred query and is run again by each
		/// Count.
		/// </summary>
		public static IList<string> GetLevelUpWarnings(int baseUserCardId, IList<int> userCardIds, IList<ICardExpItem> cardExpItems, IList<CardLevelUpCampaign> campaigns)
		{
			IEnumerable<UserCard> userCards = from id in userCardIds
				select UserDM.UserCardById[id];
			List<string> warnings = new List<string>
			{
				LocaleDM.GetText("card", "card_levelup_warning_lost")
			};
			if (userCards.Count((UserCard card) => (int)CardMaster.Get(card.CardMasterId).Rarity >= 30) > 0)
			{
				warnings.Add(LocaleDM.GetText("card", "card_levelup_warning_rarity", Constant.WarningStringColor));
			}
			if (userCards.Count((UserCard card) => card.Grade >= 2) > 0)
			{
				warnings.Add(LocaleDM.GetText("card", "card_levelup_warning_stage", Constant.WarningStringColor));
			}
			UserCard baseUserCard = UserDM.UserCardById[baseUserCardId];
			if (userCards.Count((UserCard card) => card.CardMasterId == baseUserCard.CardMasterId) > 0)
			{
				warnings.Add(LocaleDM.GetText("card", "card_levelup_warning_same_kind_card", Constant.WarningStringColor));
			}
			int acquiredExp = CardLevelupDM.GetAcquiredExp(userCardIds, cardExpItems, campaigns);
			int maxExp = CardLevelupDM.GetMaxExp(baseUserCardId);
			int acquiredSkillExp = CardLevelupDM.GetAcquiredSkillExp(userCardIds, cardExpItems, campaigns);
			int maxSkillExp = CardLevelupDM.GetMaxSkillExp(baseUserCardId);
			// The number put into the message is the card exp above the cap. For example, Exp 900
			// plus 300 acquired against a max of 1000 gives "200".
			if (baseUserCard.Exp + acquiredExp > maxExp || baseUserCard.SkillExp + acquiredSkillExp > maxSkillExp)
			{
				warnings.Add(LocaleDM.GetText("card", "card_levelup_warning_max_level", Constant.WarningStringColor, Convert.ToString(baseUserCard.Exp + acquiredExp - maxExp)));
			}
			return warnings;
		}

		public static string GetBaseCardName(int userCardId)
		{
			return CardMaster.Get(UserDM.UserCardById[userCardId].CardMasterId).Name;
		}

		/// <summary>
		/// Deck slots with no CardThumbnail are skipped before the ids are compared. Returns true
		/// on the first deck that holds the card.
		/// </summary>
		public static bool IsDeckCard(int userCardId, IList<Deck> decks)
		{
			foreach (Deck deck in decks)
			{
				IEnumerable<DeckCard> cards = from c in deck.Cards
					where c.CardThumbnail != null
					select c;
				if (cards != null && cards.FirstOrDefault((DeckCard c) => c.CardThumbnail.UserCardId == userCardId) != null)
				{
					return true;
				}
			}
			return false;
		}

		public static bool IsLockedCard(int userCardId)
		{
			UserCard userCard = UserDM.UserCardById[userCardId];
			return userCard.IsLock;
		}

		public static IList<CardThumbnail> GetLevelupBaseCardCards(FilterSorterQuery query)
		{
			IEnumerable<int> cardIds = UserCardFilterSorterDM.FilterAndSortUserCardIds(UserDM.UserCardById.Keys, query);
			return (from id in cardIds
				select new CardThumbnail(id)).ToList<CardThumbnail>();
		}

		/// <summary>
		/// Leaves out the base card and keeps only cards whose master row is expendable and already
		/// released at the current time. The join reads Clock.Timestamp.Value, which throws if the
		/// clock has no timestamp yet.
		/// </summary>
		public static IList<CardThumbnail> GetLevelupConsumedCards(int baseUserCardId, FilterSorterQuery query)
		{
			IEnumerable<KeyValuePair<int, UserCard>> includedUserCards = from u in UserDM.UserCardById
				where u.Value.Id != baseUserCardId
				select u;
			IEnumerable<int> cardIds = from u in includedUserCards
				join m in CardMaster.Select("WHERE can_expend = ? AND released_at <= ?", new object[]
				{
					true,
					Clock.Timestamp.Value
				})
				on u.Value.CardMasterId equals m.Id
				select u.Key;
			return (from id in UserCardFilterSorterDM.FilterAndSortUserCardIds(cardIds, query)
				select new CardThumbnail(id)).ToList<CardThumbnail>();
		}

		public static string GetExcecuteButtonName()
		{
			return LocaleDM.GetText("card", "ui_View_Card_PowerupCardSelect_1", new object[0]);
		}

		public static string GetExpNextLevel(int exp)
		{
			return LocaleDM.GetText("card", "ui_View_Card_PowerupCardSelect_5", exp);
		}

		/// <summary>
		/// Uses the same text key as GetExpNextLevel.
		/// </summary>
		public static string GetExpNextSkillLevel(int exp)
		{
			return LocaleDM.GetText("card", "ui_View_Card_PowerupCardSelect_5", exp);
		}

		/// <summary>
		/// The max level depends on both the card's rarity and its current grade, so raising the
		/// grade raises the cap.
		/// </summary>
		private static int GetMaxLevel(int userCardId)
		{
			UserCard userCard = UserDM.UserCardById[userCardId];
			return CardRarityGradeSettingMaster.Get(CardMaster.Get(userCard.CardMasterId).Rarity, userCard.Grade).MaxLevel;
		}

		/// <summary>
		/// The exp threshold of the card's own level row at its max level. Any exp beyond this is
		/// capped in the preview and triggers the max-level warning.
		/// </summary>
		private static int GetMaxExp(int userCardId)
		{
			UserCard userCard = UserDM.UserCardById[userCardId];
			int cardLevelId = CardRarityGradeSettingMaster.Get(CardMaster.Get(userCard.CardMasterId).Rarity, userCard.Grade).MaxLevel;
			return CardLevelMaster.Get(userCard.CardMasterId, cardLevelId).Exp;
		}

		/// <summary>
		/// The threshold of the follower skill row at the rarity's MaxSkillLevel. Returns 0 when
		/// the card has no follower skill.
		/// </summary>
		private static int GetMaxSkillExp(int userCardId)
		{
			UserCard userCard = UserDM.UserCardById[userCardId];
			CardMaster.Row cardMasterRow = CardMaster.Get(userCard.CardMasterId);
			int cardFollowerSkillLevelId = CardRaritySettingMaster.Get(cardMasterRow.Rarity).MaxSkillLevel;
			if (cardMasterRow.FollowerSkillId != null)
			{
				return CardFollowerSkillMaster.Get(cardMasterRow.FollowerSkillId.Value, cardFollowerSkillLevelId).Exp;
			}
			return 0;
		}

		/// <summary>
		/// Consumed cards give their rarity's UseCardExp and items give amount × CardExp. The total
		/// is scaled by (10000 + the sum of every passed campaign's CardExpFactor) / 10000, and no
		/// time check is made here. Example: cards worth 200 plus items worth 150 with one factor
		/// of 5000 gives 350 × 15000 / 10000 = 525.
		/// </summary>
		private static int GetAcquiredExp(IEnumerable<int> userCardIds, IEnumerable<ICardExpItem> cardExpItems, IEnumerable<CardLevelUpCampaign> campaigns)
		{
			long exp1 = (long)userCardIds.Sum((int id) => CardRaritySettingMaster.Get(CardMaster.Get(UserDM.UserCardById[id].CardMasterId).Rarity).UseCardExp);
			long exp2 = (long)cardExpItems.Sum((ICardExpItem item) => (item.Amount == null) ? 0 : item.Amount.Value * item.CardExp);
			long campaignFactor = 10000L + (long)campaigns.Sum((CardLevelUpCampaign c) => c.CardExpFactor);
			return (int)((exp1 + exp2) * campaignFactor / 10000L);
		}

		/// <summary>
		/// Works like GetAcquiredExp, using UseFollowerSkillExp, FollowerSkillExp and
		/// SkillLevelUpRateFactor.
		/// </summary>
		private static int GetAcquiredSkillExp(IEnumerable<int> userCardIds, IEnumerable<ICardExpItem> cardExpItems, IEnumerable<CardLevelUpCampaign> campaigns)
		{
			long exp1 = (long)userCardIds.Sum((int id) => CardRaritySettingMaster.Get(CardMaster.Get(UserDM.UserCardById[id].CardMasterId).Rarity).UseFollowerSkillExp);
			long exp2 = (long)cardExpItems.Sum((ICardExpItem item) => (item.Amount == null) ? 0 : item.Amount.Value * item.FollowerSkillExp);
			long campaignFactor = 10000L + (long)campaigns.Sum((CardLevelUpCampaign c) => c.SkillLevelUpRateFactor);
			return (int)((exp1 + exp2) * campaignFactor / 10000L);
		}

		private static int GetMaxSkillLevel(int userCardId)
		{
			UserCard userCard = UserDM.UserCardById[userCardId];
			return CardRaritySettingMaster.Get(CardMaster.Get(userCard.CardMasterId).Rarity).MaxSkillLevel;
		}

		/// <summary>
		/// Called after the user model is updated, so userCard holds the new levels. The max voice
		/// plays when the level rose and no level row exists above the new level, or when the skill
		/// rose to the rarity's max. Any other rise plays the normal level-up voice.
		/// </summary>
		private static SoundCueInfo GetLevelUpVoice(int userCardId, int beforeLevel, int afterLevel, int beforeSkillLevel, int afterSkillLevel)
		{
			if (beforeLevel >= afterLevel && beforeSkillLevel >= afterSkillLevel)
			{
				return null;
			}
            
			UserCard userCard = UserDM.UserCardById[userCardId];
			int idolId = CardMaster.Get(userCard.CardMasterId).IdolId;
			CardRaritySettingMaster.Row cardRaritySettingMasterRow = CardRaritySettingMaster.Get(CardMaster.Get(userCard.CardMasterId).Rarity);

			if ((beforeLevel < afterLevel && CardLevelMaster.Get(userCard.CardMasterId, userCard.Level + 1) == null) || (beforeSkillLevel < afterSkillLevel && userCard.SkillLevel >= cardRaritySettingMasterRow.MaxSkillLevel))
			{
				return IdolVoiceDM.ChooseSoundCueInfo(VoiceScene.CardLevelMax, idolId);
			}
			return IdolVoiceDM.ChooseSoundCueInfo(VoiceScene.CardLevelUp, idolId);
		}

		public class LevelUpPreview
		{
			/// <summary>
			/// Computes the result without sending anything. The exp total is capped at the max
			/// exp, and the level reached is the highest level row whose Exp threshold the new
			/// total meets.
			/// </summary>
			public LevelUpPreview(int baseUserCardId, IList<int> consumedUserCardIds, IList<ICardExpItem> cardExpItems, IList<CardLevelUpCampaign> campaigns)
			{
				int acquiredExp = CardLevelupDM.GetAcquiredExp(consumedUserCardIds, cardExpItems, campaigns);
				UserCard userCard = UserDM.UserCardById[baseUserCardId];
				CardLevelMaster.Row[] cardLevelMasterRows = CardLevelMaster.Select("WHERE card_id=?", new object[]
				{
					userCard.CardMasterId
				}).ToArray<CardLevelMaster.Row>();
				this.LevelMax = CardLevelupDM.GetMaxLevel(baseUserCardId);
				this.LevelBefore = userCard.Level;
				// Zero is shown as the bare "0" and not through the localized acquired-exp text.
				this.AcquiredExp = ((acquiredExp == 0) ? acquiredExp.ToString() : LocaleDM.GetText("card", "card_levelup_acquired_exp", acquiredExp));
				int maxExp = CardLevelupDM.GetMaxExp(baseUserCardId);
				int expAfter = Math.Min(userCard.Exp + acquiredExp, maxExp);
				this.LevelAfter = (from m in cardLevelMasterRows
					where m.Exp <= expAfter
					select m).Max((CardLevelMaster.Row m) => m.Level);
				this.IsLevelMax = false;
				this.IsSkillLevelMax = false;
				// Below max, the bar ratio is the progress between the current and next level
				// rows. For example, rows at 100 and 250 with expAfter 160 give 60 / 150 = 0.4.
				if (this.LevelAfter != this.LevelMax)
				{
					CardLevelMaster.Row curLevelRow = (from m in cardLevelMasterRows
						where m.Level == this.LevelAfter
						select m).First<CardLevelMaster.Row>();
					CardLevelMaster.Row nextLevelRow = (from m in cardLevelMasterRows
						where m.Level == this.LevelAfter + 1
						select m).First<CardLevelMaster.Row>();
					this.ExpUpToNextLevel = CardLevelupDM.GetExpNextLevel(nextLevelRow.Exp - expAfter);
					this.AcquiredExpRatio = (float)(expAfter - curLevelRow.Exp) / (float)(nextLevelRow.Exp - curLevelRow.Exp);
				}
				else
				{
					this.ExpUpToNextLevel = LocaleDM.GetText("card", "card_level_max", new object[0]);
					this.AcquiredExpRatio = 1f;
					this.IsLevelMax = true;
				}
				UserCardUnique userCardStatus = UserDM.UserCardUniqueByCardId[userCard.CardMasterId];
				CardStatus beforeStatus = CardStatusDM.GetUserCardStatusWithLevel(userCard.Id, this.LevelBefore);
				this.Ability1Before = beforeStatus.Ability1;
				this.Ability2Before = beforeStatus.Ability2;
				this.Ability3Before = beforeStatus.Ability3;
				// The ability values before and after come from the same card, taken at
				// LevelBefore and LevelAfter.
				CardStatus afterStatus = CardStatusDM.GetUserCardStatusWithLevel(userCard.Id, this.LevelAfter);
				this.Ability1After = afterStatus.Ability1;
				this.Ability2After = afterStatus.Ability2;
				this.Ability3After = afterStatus.Ability3;
				CardMaster.Row cardMasterRow = CardMaster.Get(userCard.CardMasterId);
				int maxSkillLevel = CardLevelupDM.GetMaxSkillLevel(baseUserCardId);
				// A card with no follower skill returns early. MaxSkillLevel, SkillLevelBefore,
				// SkillLevelAfter, AcquiredSkillExp and the ratio then stay at their defaults, and
				// only the "none" text is set.
				if (cardMasterRow.FollowerSkillId == null)
				{
					this.IsSkillLevelMax = true;
					this.SkillExpUpToNextSkillLevel = LocaleDM.GetText("card", "ui_View_Card_PowerupCardSelect_SkillLevelText_None", new object[0]);
					return;
				}
				// Loads every level row of the follower skill, then picks the highest SkillLevel
				// whose Exp threshold the capped skill exp meets.
				CardFollowerSkillMaster.Row[] cardFollowerSkillMasterRows = CardFollowerSkillMaster.Select("WHERE id=?", new object[]
				{
					CardMaster.Get(userCard.CardMasterId).FollowerSkillId
				}).ToArray<CardFollowerSkillMaster.Row>();
				this.MaxSkillLevel = maxSkillLevel;
				this.SkillLevelBefore = userCard.SkillLevel;
				int acquiredSkillExp = CardLevelupDM.GetAcquiredSkillExp(consumedUserCardIds, cardExpItems, campaigns);
				this.AcquiredSkillExp = ((acquiredSkillExp == 0) ? acquiredSkillExp.ToString() : LocaleDM.GetText("card", "card_levelup_acquired_exp", acquiredSkillExp));
				int maxSkillExp = CardLevelupDM.GetMaxSkillExp(baseUserCardId);
				int skillExpAfter = Math.Min(userCard.SkillExp + acquiredSkillExp, maxSkillExp);
				this.SkillLevelAfter = (from m in cardFollowerSkillMasterRows
					where m.Exp <= skillExpAfter
					select m).Max((CardFollowerSkillMaster.Row m) => m.SkillLevel);
				// Mirrors the card-level bar. It needs a row at SkillLevelAfter + 1, and First
				// throws if that row is missing.
				if (this.SkillLevelAfter < this.MaxSkillLevel)
				{
					CardFollowerSkillMaster.Row curSkillLevelRow = (from m in cardFollowerSkillMasterRows
						where m.SkillLevel == this.SkillLevelAfter
						select m).First<CardFollowerSkillMaster.Row>();
					CardFollowerSkillMaster.Row nextSkillLevelRow = (from m in cardFollowerSkillMasterRows
						where m.SkillLevel == this.SkillLevelAfter + 1
						select m).First<CardFollowerSkillMaster.Row>();
					this.SkillExpUpToNextSkillLevel = CardLevelupDM.GetExpNextSkillLevel(nextSkillLevelRow.Exp - skillExpAfter);
					this.AcquiredSkillExpRatio = (float)(skillExpAfter - curSkillLevelRow.Exp) / (float)(nextSkillLevelRow.Exp - curSkillLevelRow.Exp);
					return;
				}
				this.SkillExpUpToNextSkillLevel = LocaleDM.GetText("card", "card_level_max", new object[0]);
				this.AcquiredSkillExpRatio = 1f;
				this.IsSkillLevelMax = true;
			}

			public int LevelBefore { get; private set; }

			public int LevelAfter { get; private set; }

			public int LevelMax { get; private set; }

			public bool IsLevelMax { get; private set; }

			public string AcquiredExp { get; private set; }

			/// <summary>
			/// Progress toward the next level, from 0 to 1. It is set to 1 at max level.
			/// </summary>
			public float AcquiredExpRatio { get; private set; }

			/// <summary>
			/// Localized text with the exp still needed, or the max-level text.
			/// </summary>
			public string ExpUpToNextLevel { get; private set; }

			public int Ability1Before { get; private set; }

			public int Ability1After { get; private set; }

			public int Ability2Before { get; private set; }

			public int Ability2After { get; private set; }

			public int Ability3Before { get; private set; }

			public int Ability3After { get; private set; }

			public int SkillLevelBefore { get; private set; }

			public int SkillLevelAfter { get; private set; }

			public int MaxSkillLevel { get; private set; }

			/// <summary>
			/// True at max skill level and also when the card has no follower skill.
			/// </summary>
			public bool IsSkillLevelMax { get; private set; }

			public float AcquiredSkillExpRatio { get; private set; }

			public string SkillExpUpToNextSkillLevel { get; private set; }

			public string AcquiredSkillExp { get; private set; }
		}

		/// <summary>
		/// A local copy of a server campaign. Its factors are in ten-thousandths, added to a 10000
		/// base when exp is computed, and StartAt and EndAt are compared with Clock.Timestamp.
		/// </summary>
		public class CardLevelUpCampaign
		{
			public CardLevelUpCampaign(SelmeVel.Structure.CardLevelUpCampaign campaign)
			{
				this.CardExpFactor = campaign.CardExpFactor;
				this.SkillLevelUpRateFactor = campaign.SkillLevelUpRateFactor;
				this.Name = campaign.Name;
				this.StartAt = campaign.StartAt;
				this.EndAt = campaign.EndAt;
			}

			public int CardExpFactor { get; private set; }

			public int SkillLevelUpRateFactor { get; private set; }

			public string Name { get; set; }

			public long StartAt { get; private set; }

			public long EndAt { get; private set; }
		}
	}
}
