using System.Collections.Generic;
using System.Linq;
using Penguin.DM;
using Penguin.Extends;
using Penguin.View.Common;
using UnityEngine;
using static Penguin.DM.LiveEventDM;

namespace Penguin.View.LiveEvent
{
	/// <summary>
	/// 順位報酬の一覧です。順位帯ごとに1行を作ります
	/// </summary>
	public class RankingReward : ViewBase
	{
		[SerializeField]
		Transform container = null;
		[SerializeField]
		LocalizedText rowOriginal = null;

		private List<GameObject> rows = new List<GameObject>();

		#region Public Method
		public void Setup()
		{
			foreach (var row in this.rows)
			{
				Destroy(row);
			}
			this.rows.Clear();

			foreach (var info in GetLiveEventRankingRewardInfoList())
			{
				var row = Instantiate(this.rowOriginal);
				row.transform.SetParent(this.container, false);
				// the range, its border (none for the last range) and its rewards
				var rewards = info.RewardList.Where(r => r.Item != null).Select(r => LocaleDM.GetText("event_marathon", "ui_event_marathon_live_event_user_info_2", r.Item.Name, r.Item.Amount, (r.Item as RewardItem)?.Unit));
				row.text = string.Join(" ", new[] { info.RankText, info.BorderText }.Concat(rewards).Where(t => !string.IsNullOrEmpty(t)));
				row.gameObject.SetActive(true);
				this.rows.Add(row.gameObject);
			}
		}
		#endregion
	}
}
