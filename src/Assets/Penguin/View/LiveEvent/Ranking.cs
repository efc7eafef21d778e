/*
 * Shows a scrolling list of ranking users. Setup stores the list, sizes and refreshes the list
 * view and, when asked, scrolls to the player's own row. OnUpdateCell hands each visible cell its
 * user by index from the stored list.
 */
using System.Collections.Generic;
using Jigbox.Delegatable;
using static Penguin.DM.LiveEventDM;
using UnityEngine;

namespace Penguin.View.LiveEvent
{
	public class Ranking : ViewBase
	{
		[SerializeField]
		GameObject cellOriginal = null;

		[SerializeField]
		Jigbox.Components.ListViewVertical listView = null;

		private IList<LiveEventRankingUser> rankerUserList = null;

		#region Public Method
		public void Setup(IList<LiveEventRankingUser> rankerUserList, bool isFocus)
		{
			this.rankerUserList = rankerUserList;
			this.listView.VirtualCellCount = rankerUserList.Count;
			this.listView.FillCells(this.cellOriginal);
			this.listView.RefreshAllCells(this.cellOriginal);
			if (isFocus)
			{
				// Jumps to the first row with IsUser set. If no row matches it stays at 0, the top
				// of the list; for example, with the player at index 5 of 10 rows the view jumps
				// to 5.
				int focusIndex = 0;
				for (int i = 0; i < rankerUserList.Count; i++)
				{
					if (rankerUserList[i].IsUser)
					{
						focusIndex = i;
						break;
					}
				}
				this.listView.JumpByIndex(focusIndex);
			}
		}
		#endregion

		#region OverrideMethod
		protected override void OnAwake()
		{
			this.listView.AddUpdateEvent(OnUpdateCell);
		}
		#endregion

		#region Private Method
		private void OnUpdateCell(GameObject gameObject, int index)
		{
			gameObject.GetComponent<RankingCell>().Setup(this.rankerUserList[index]);
		}
		#endregion
	}
}
