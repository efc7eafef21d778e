/*
 * Converts a SpecialLoginBonus record into an EventLoginBonus view model. The model holds the
 * background asset path and, for stamp-type bonuses, one stamp per reward item. Each stamp has a
 * localized day label, a collected/current/locked status and the converted item. A fixed effect
 * prefab path is also exposed for the stamp animation.
 */
using System.Linq;
using System.Collections.Generic;
using Penguin.DM.Dbapi;
using SelmeVel.Structure;

namespace Penguin.DM
{
	public static class LoginBonusDM
	{
		public static string EventLoginBonusStampEffectPath { get { return "Effects/Home/Prefabs/04110200"; } }


		/// <summary>
		/// イベントログインボーナス変換
		/// </summary>
		/// <returns>The event login bonus.</returns>
		/// <param name="eventLoginBonus">Event login bonus.</param>
		public static EventLoginBonus ToEventLoginBonus(SpecialLoginBonus eventLoginBonus)
		{
			// Day numbers are the item index plus one. With Day = 3, days 1 and 2 are COLLECTED,
			// day 3 is CURRENT and day 4 onward is LOCK. If IsStamp is false, StampList is null
			// rather than empty, so callers must null-check it.
			return new EventLoginBonus(
				backgroundAssetPath: eventLoginBonus.BackgroundAssetPath,
				stampList: eventLoginBonus.IsStamp ?
				           (from s in eventLoginBonus.ItemList.Select((value, index) => new { index, value })
				            select new EventLoginBonusStamp(
					            date: LocaleDM.GetText("login_bonus", "m_special_login_bonus_day", s.index + 1),
					            status: eventLoginBonus.Day > s.index + 1 ? LoginBonusStatus.COLLECTED :
					            eventLoginBonus.Day < s.index + 1 ? LoginBonusStatus.LOCK : LoginBonusStatus.CURRENT,
					            item: SelmeVelDM.ItemDM.ToIItem(s.value)))
				           .ToList() : null);
		}

		/// <summary>
		/// An immutable result of ToEventLoginBonus.
		/// </summary>
		public class EventLoginBonus
		{
			public EventLoginBonus(string backgroundAssetPath, IList<EventLoginBonusStamp> stampList)
			{
				BackgroundAssetPath = backgroundAssetPath;
				StampList = stampList;
			}

			public string BackgroundAssetPath { get; private set; }
			public IList<EventLoginBonusStamp> StampList { get; private set; }
		}

		/// <summary>
		/// One day's slot in the stamp card.
		/// </summary>
		public class EventLoginBonusStamp
		{
			public EventLoginBonusStamp(string date, LoginBonusStatus status, IItem item)
			{
				Date = date;
				Status = status;
				Item = item;
			}

			public string Date { get; private set; }
			public LoginBonusStatus Status { get; private set; }

			public IItem Item { get; private set; }
		}
	}
}
