using System.Collections.Generic;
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
				row.text = info.RankText + " " + info.BorderText;
				row.gameObject.SetActive(true);
				this.rows.Add(row.gameObject);
			}
		}
		#endregion
	}
}
