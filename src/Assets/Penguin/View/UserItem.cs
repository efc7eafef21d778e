/*
 * Shows one history row, its detail and date, in a recycled scroll cell. RebindAdaptor switches
 * off cell events on the previously bound adaptor before binding the new one, so a reused cell is
 * driven by one adaptor at a time. OnUpdateCell then copies the adaptor's current HistoryItem into
 * the two texts.
 */
using Jigbox.Components;
using UnityEngine;

using Penguin.Extends;
using Penguin.View.Common.Scroll;
using Penguin.DM;

namespace Penguin.View
{
	/// <summary>
	/// ユーザー履歴の1件表示を行います。
	/// </summary>
	public class UserItem : ViewBase, ICell
	{
		/// <summary>
		/// 結果表示テキスト参照。
		/// </summary>
		[SerializeField]
		private TextView detail = null;

		/// <summary>
		/// 日付表示テキスト参照。
		/// </summary>
		[SerializeField]
		private LocalizedText date = null;
		private CellAdaptor<HistoryDM.HistoryItem> adaptor;

		public void RebindAdaptor(IAdaptor adaptor)
		{
			if (this.adaptor != null)
			{
				this.adaptor.SetCellEventEnabled(false);
			}

			this.adaptor = adaptor as CellAdaptor<HistoryDM.HistoryItem>;
			this.adaptor.SetCellEventEnabled(true);
		}

		public void OnUpdateCell()
		{
			UpdateView();
		}

		private void UpdateView()
		{
			this.detail.Text = adaptor.ValueObject.Detail;
			this.date.text = adaptor.ValueObject.Date;
		}
	}

}
