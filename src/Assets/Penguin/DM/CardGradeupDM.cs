/*
 * Supports the card grade-up screen. It lists base cards owned in two or more copies and the
 * copies that can be consumed, previews the grade and level cap, builds confirmation and warning
 * texts, and sends the grade-up request. Every helper reads cards from
 * SelmeVelDM.UserDM.UserCardById, so each id passed in must be present there. Master tables supply
 * rarity, max grade, level caps and rewards. Stored grades start at 1, while GradeupPreview shifts
 * them to start at 0.
 */
namespace Penguin.DM
{
	using SelmeVel.SVAPI;
	using SelmeVel.Structure;
	using Dbapi;
	using System;
	using System.Collections.Generic;
	using System.Linq;


	public static class CardGradeupDM
	{
		public static SoundCueInfo CueInfoGradeupEffect
		{
			get
			{
				return SoundDM.GetCueInfo(SoundEvent.GradeUpEffect);
			}
		}

		public static string GradeupEffectPath
		{
			get
			{
				return "Effects/Card/Prefabs/08110300";
			}
		}

		/// <summary>
		/// Fixed limit of 4 consumed cards per grade-up; no method in this class checks a selection
		/// against it.
		/// </summary>
		public static int GetMaxConsumedCard()
		{
			return 4;
		}

		/// <summary>
		/// Checks whether the planned merge would reach or pass the rarity's max grade. For
		/// example, base grade 2 plus two grade-1 cards sums to 4, which is true when the max grade
		/// is 4.
		/// </summary>
		public static bool IsMaxGrade(int baseUserCardId, IList<int> consumedUserCardIds)
		{
			int num = CardGradeupDM.GetSumGrade(baseUserCardId, consumedUserCardIds);
			return num >= CardGradeupDM.GetMaxGrade(baseUserCardId);
		}

		/// <summary>
		/// Uses the card's current stored grade only, compared by equality.
		/// </summary>
		public static bool IsMaxGrade(int userCardId)
		{
			return CardGradeupDM.GetGrade(userCardId) == CardGradeupDM.GetMaxGrade(userCardId);
		}

		/// <summary>
		/// A rarity whose max grade is 1 leaves no room for any grade-up.
		/// </summary>
		public static bool IsNormalCard(int userCardId)
		{
			return CardGradeupDM.GetMaxGrade(userCardId) == 1;
		}

		/// <summary>
		/// The user model is updated from the response before the base card is read again. This
		/// lets IsMaxGrade see the new grade, so a grade-up voice cue is chosen only when the card
		/// has just reached its max. No failure callback is passed here.
		/// </summary>
		public static void MakeGradeup(int baseUserCardId, IList<int> consumedUserCardIds, Action<RewardEffectDM.RewardEffectInfo, string, SoundCueInfo> onSuccess)
		{
			new CardGradeupCard().Send(new CardGradeupCardRequest(baseUserCardId, consumedUserCardIds.ToList<int>()), delegate(UserModelResponse res)
			{
				int count = consumedUserCardIds.Count<int>();
				SelmeVelDM.UserModelDiffDM.UpdateUserModel(res.UserModel);
				Penguin.DM.Dbapi.CardMaster.Row row = Penguin.DM.Dbapi.CardMaster.Get(SelmeVelDM.UserDM.UserCardById[baseUserCardId].CardMasterId);
				// Null means no voice is played.
				SoundCueInfo arg = (!CardGradeupDM.IsMaxGrade(baseUserCardId)) ? null : SelmeVelDM.IdolVoiceDM.ChooseSoundCueInfo(Penguin.DM.Dbapi.VoiceScene.CardGradeUp, row.IdolId);
				var idolMasterInfo = Penguin.DM.Dbapi.IdolMaster.Get(row.IdolId);
				onSuccess(CardGradeupDM.CreateRewardEffectInfo(row, count), idolMasterInfo.ResourceIdName, arg);
			});
		}

		/// <summary>
		/// Same request and model update as the overload above, without the voice cue or idol
		/// resource name.
		/// </summary>
		public static void MakeGradeup(int baseUserCardId, IList<int> consumedUserCardIds, Action<RewardEffectDM.RewardEffectInfo> onSuccess)
		{
			new CardGradeupCard().Send(new CardGradeupCardRequest(baseUserCardId, consumedUserCardIds.ToList<int>()), delegate(UserModelResponse res)
			{
				int count = consumedUserCardIds.Count<int>();
				SelmeVelDM.UserModelDiffDM.UpdateUserModel(res.UserModel);
				Penguin.DM.Dbapi.CardMaster.Row row = Penguin.DM.Dbapi.CardMaster.Get(SelmeVelDM.UserDM.UserCardById[baseUserCardId].CardMasterId);
				onSuccess(CardGradeupDM.CreateRewardEffectInfo(row, count));
			});
		}

		public static CardGradeupDM.GradeupPreview PreviewGradeupCard(int baseUserCardId, IList<int> userCardIds)
		{
			return new CardGradeupDM.GradeupPreview(baseUserCardId, userCardIds);
		}

		/// <summary>
		/// Builds three confirmation lines: idol and card name with the current level, zero-based
		/// grade before and after, and the current versus resulting max level.
		/// </summary>
		public static IList<string> GetCardGradeupPreviews(int baseUserCardId, IList<int> consumedUserCardIds)
		{
			List<string> list = new List<string>();
			UserCard userCard = SelmeVelDM.UserDM.UserCardById[baseUserCardId];
			Penguin.DM.Dbapi.CardMaster.Row row = Penguin.DM.Dbapi.CardMaster.Get(userCard.CardMasterId);
			Penguin.DM.Dbapi.IdolMaster.Row row2 = Penguin.DM.Dbapi.IdolMaster.Get(row.IdolId);
			CardGradeupDM.GradeupPreview gradeupPreview = new CardGradeupDM.GradeupPreview(baseUserCardId, consumedUserCardIds);
			// Reads the current level cap with the stored grade as is, which matches the preview's
			// lookup at GradeAfter + 1.
			int maxLevel = Penguin.DM.Dbapi.CardRarityGradeSettingMaster.Get(row.Rarity, userCard.Grade).MaxLevel;
			list.Add(LocaleDM.GetText("card", "ui_View_Card_DialogItem_GradeupConfirmDialogItem_3", new object[]
			{
				row2.Name,
				row.Name,
				userCard.Level
			}));
			list.Add(LocaleDM.GetText("card", "ui_View_Card_DialogItem_GradeupConfirmDialogItem_5", new object[]
			{
				gradeupPreview.GradeBefore,
				gradeupPreview.GradeAfter
			}));
			list.Add(LocaleDM.GetText("card", "ui_View_Card_DialogItem_GradeupConfirmDialogItem_6", new object[]
			{
				maxLevel,
				gradeupPreview.MaxLevel
			}));
			return list;
		}

		/// <summary>
		/// The first warning is always included. Another is added when any consumed card already
		/// has grade 2 or more, and another when the summed grade strictly exceeds the cap. Landing
		/// exactly on the cap gives no overflow warning.
		/// </summary>
		public static IList<string> GetCardGradeupWarnings(int baseUserCardId, IList<int> consumedUserCardIds)
		{
			List<string> list = new List<string>();
			list.Add(LocaleDM.GetText("card", "ui_View_Card_DialogItem_GradeupConfirmDialogItem_7"));
			if (consumedUserCardIds.Count((int id) => CardGradeupDM.GetGrade(id) >= 2) > 0)
			{
				list.Add(LocaleDM.GetText("card", "ui_View_Card_DialogItem_GradeupConfirmDialogItem_8"));
			}
			if (CardGradeupDM.GetSumGrade(baseUserCardId, consumedUserCardIds) > CardGradeupDM.GetMaxGrade(baseUserCardId))
			{
				list.Add(LocaleDM.GetText("card", "ui_View_Card_DialogItem_GradeupConfirmDialogItem_9"));
			}
			return list;
		}

		/// <summary>
		/// Deck slots without a thumbnail are skipped; returns true at the first deck holding the
		/// id.
		/// </summary>
		public static bool IsDeckCard(int userCardId, IList<Deck> decks)
		{
			using (IEnumerator<Deck> enumerator = decks.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					Deck deck = enumerator.Current;
					if (deck.Cards.Where((DeckCard c) => c.CardThumbnail != null).FirstOrDefault((DeckCard c) => c.CardThumbnail.UserCardId == userCardId) != null)
					{
						return true;
					}
				}
			}
			return false;
		}

		public static CardImage GetBaseCardImage(int baseUserCardId)
		{
			UserCard userCard = SelmeVelDM.UserDM.UserCardById[baseUserCardId];
			return new CardImage(userCard.CardMasterId, userCard.CurrentCardImageStep);
		}

		public static string GetBaseCardName(int userCardId)
		{
			UserCard userCard = SelmeVelDM.UserDM.UserCardById[userCardId];
			return Penguin.DM.Dbapi.CardMaster.Get(userCard.CardMasterId).Name;
		}

		public static IList<CardThumbnail> GetGradeupBaseCardCards(FilterSorterQuery query)
		{
			// Groups owned cards by master id and keeps groups of two or more, then joins back so
			// every copy of such a master becomes a candidate base.
			IEnumerable<int> userCardIds = from u in SelmeVelDM.UserDM.UserCardById
			join g in (from f in SelmeVelDM.UserDM.UserCardById
			group f by f.Value.CardMasterId into f
			where f.Count<KeyValuePair<int, UserCard>>() >= 2
			select f) on u.Value.CardMasterId equals g.Key
			select u.Key;
			return (from id in SelmeVelDM.UserCardFilterSorterDM.FilterAndSortUserCardIds(userCardIds, query)
			select new CardThumbnail(id)).ToList<CardThumbnail>();
		}

		public static IList<CardThumbnail> GetGradeupConsumedCards(int baseUserCardId)
		{
			int cardMasterId = SelmeVelDM.UserDM.UserCardById[baseUserCardId].CardMasterId;
			// Other copies of the same master, excluding the base itself.
			IEnumerable<int> userCardIds = from f in SelmeVelDM.UserDM.UserCardById
			where f.Value.CardMasterId == cardMasterId && !(f.Key == baseUserCardId)
			select f.Key;
			// Sorted by rarity, highest first.
			return (from id in SelmeVelDM.UserCardFilterSorterDM.SortUserCardIds(userCardIds, new SorterInfoCondition(SortCond.Rarity), SortOrder.Desc)
			select new CardThumbnail(id)).ToList<CardThumbnail>();
		}

		/// <summary>
		/// The button label, error title and error body are plain lookups in the card locale table.
		/// </summary>
		public static string GetExcecuteButtonName()
		{
			return LocaleDM.GetText("card", "ui_View_Card_GradeupCardSelect_1");
		}

		public static string GetExcecuteErrorTitle()
		{
			return LocaleDM.GetText("card", "ui_View_Card_GradeupCardSelect_4");
		}

		public static string GetExcecuteError()
		{
			return LocaleDM.GetText("card", "ui_View_Card_GradeupCardSelect_2");
		}

		private static int GetGrade(int userCardId)
		{
			return SelmeVelDM.UserDM.UserCardById[userCardId].Grade;
		}

		private static int GetMaxGrade(int userCardId)
		{
			UserCard userCard = SelmeVelDM.UserDM.UserCardById[userCardId];
			Penguin.DM.Dbapi.CardMaster.Row row = Penguin.DM.Dbapi.CardMaster.Get(userCard.CardMasterId);
			return Penguin.DM.Dbapi.CardRaritySettingMaster.Get(row.Rarity).MaxGrade;
		}

		/// <summary>
		/// Example: a base at grade 1 with consumed cards at grades 1 and 2 sums to 4.
		/// </summary>
		private static int GetSumGrade(int baseUserCardId, IList<int> consumedUserCardIds)
		{
			return CardGradeupDM.GetGrade(baseUserCardId) + consumedUserCardIds.Sum(new Func<int, int>(CardGradeupDM.GetGrade));
		}

		/// <summary>
		/// The per-card reward comes from the master keyed on rarity and live attribute. The shown
		/// amount is multiplied by rewardMigration, the consumed count, so 10 per card with 3 cards
		/// shows 30. A null amount stays null.
		/// </summary>
		private static RewardEffectDM.RewardEffectInfo CreateRewardEffectInfo(Penguin.DM.Dbapi.CardMaster.Row cardMaster, int rewardMigration)
		{
			Penguin.DM.Dbapi.CardGradeupRewardMaster.Row row = Penguin.DM.Dbapi.CardGradeupRewardMaster.Get(cardMaster.Rarity, cardMaster.LiveAttribute);
			RewardItem rewardItem = (RewardItem)SelmeVelDM.ItemDM.ToIItem(ItemType.ContentUnlock, new int?(row.ContentUnlockItemId), null, row.Amount);
			string text = LocaleDM.GetText("card", "ui_View_Card_GradeupCardSelect_3", new object[]
			{
				rewardItem.InlineImageTag,
				rewardItem.Name,
				(rewardItem.Amount == null) ? null : new int?(rewardItem.Amount.GetValueOrDefault() * rewardMigration),
				rewardItem.Unit
			});
			return new RewardEffectDM.RewardEffectInfo(text, rewardItem.ThumbnailAssetPath);
		}

		/// <summary>
		/// Values are computed once in the constructor and do not follow later changes to the
		/// user's cards.
		/// </summary>
		public class GradeupPreview
		{
			public GradeupPreview(int baseUserCardId, IList<int> userCardIds)
			{
				UserCard userCard = SelmeVelDM.UserDM.UserCardById[baseUserCardId];
				Penguin.DM.Dbapi.CardMaster.Row row = Penguin.DM.Dbapi.CardMaster.Get(userCard.CardMasterId);
				// MaxGrade and GradeBefore are the stored values minus one, for zero-based
				// display.
				this.MaxGrade = CardGradeupDM.GetMaxGrade(baseUserCardId) - 1;
				this.GradeBefore = userCard.Grade - 1;
				// Clamped so that over-merging shows the cap. For example, with max grade 5, base
				// 3 and consumed grades 2 and 1, the sum is 6 and 6 - 1 = 5, which is clamped to
				// 4.
				this.GradeAfter = Math.Min(CardGradeupDM.GetSumGrade(baseUserCardId, userCardIds) - 1, this.MaxGrade);
				// Adds 1 back because the level table is keyed by stored grade.
				this.MaxLevel = Penguin.DM.Dbapi.CardRarityGradeSettingMaster.Get(row.Rarity, this.GradeAfter + 1).MaxLevel;
				Penguin.DM.Dbapi.CardGradeupRewardMaster.Row row2 = Penguin.DM.Dbapi.CardGradeupRewardMaster.Get(row.Rarity, row.LiveAttribute);
				// The reward amount is the number of consumed cards times the per-card amount.
				this.AcquiredItem = SelmeVelDM.ItemDM.ToIItem(ItemType.ContentUnlock, new int?(row2.ContentUnlockItemId), null, userCardIds.Count * row2.Amount);
				this.BaseCardImage = new CardImage(row.Id, userCard.CurrentCardImageStep);
			}

			public int GradeBefore { get; private set; }

			public int GradeAfter { get; private set; }

			public int MaxLevel { get; private set; }

			public int MaxGrade { get; private set; }

			public IItem AcquiredItem { get; private set; }

			public CardImage BaseCardImage { get; private set; }
		}
	}
}
