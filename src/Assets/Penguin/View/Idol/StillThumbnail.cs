/*
 * A scroll-list cell that shows one idol still: a localized number text, a locked or unlocked
 * container, and the thumbnail when the still is owned. The list hands the cell an adaptor through
 * RebindAdaptor and calls OnUpdateCell to redraw it, and taps are forwarded to the current
 * adaptor's click event.
 */
using Jigbox.Components;
using Penguin.DM;
using Penguin.Extends;
using Penguin.View.Common;
using Penguin.View.Common.Scroll;
using UnityEngine;

namespace Penguin.View.Idol
{
	/// <summary>
	/// アイドルの静止画一覧に設定されるスクロールビューのセル
	/// </summary>
	public class StillThumbnail : AsyncImage, ICell
	{
		#region シリアライズ変数
		/// <summary>未所持時表示するコンテナ</summary>
		[SerializeField]
		private Transform lockContainer = default;
		/// <summary>所持時表示するコンテナ</summary>
		[SerializeField]
		private Transform unlockContainer = default;
		/// <summary>静止画枚数テキスト</summary>
		[SerializeField]
		private LocalizedText infoText = default;
		/// <summary>タップ用ボタン</summary>
		[SerializeField]
		private Penguin.Extends.SimpleButton button = default;
		#endregion
		#region 変数
		/// <summary>アダプター</summary>
		private CellAdaptor<IdolStillDM.Still> adaptor = null;
		#endregion
		#region 公開メソッド
		/// <summary>
		/// アダプターを再設定
		/// </summary>
		/// <param name="adaptor"></param>
		public void RebindAdaptor(IAdaptor adaptor)
		{
			// 重複防止
			if (this.adaptor != null)
			{
				// The previous adaptor's cell events are switched off before the cell is reused
				// for another item.
				this.adaptor.SetCellEventEnabled(false);
			}
			this.adaptor = adaptor as CellAdaptor<IdolStillDM.Still>;
			this.adaptor.SetCellEventEnabled(true);
		}
		public void OnUpdateCell() { UpdateView(); }
		#endregion

		#region オーバーライドメソッド
		/// <summary>
		/// 必要情報のセット
		/// </summary>
		protected override void OnAwake()
		{
			button.AddEvent(InputEventType.OnClick,
				() =>
				{
					// Taps that arrive before any adaptor is bound are ignored.
					if (adaptor != null) { adaptor.InvokeClickEvent(); }
				});
		}
		#endregion

		#region プライベートメソッド
		/// <summary>
		/// 表示の更新
		/// </summary>
		private void UpdateView()
		{
			infoText.text = LocaleDM.GetText("idol",
				"ui_View_Idol_StillThumbnail_1",
				adaptor.ValueObject.Number);
			// Visibility is switched by scaling to one or zero rather than by deactivating the
			// objects.
			lockContainer.localScale =
				!adaptor.ValueObject.Owned ? Vector3.one : Vector3.zero;
			unlockContainer.localScale =
				adaptor.ValueObject.Owned ? Vector3.one : Vector3.zero;
			if (!adaptor.ValueObject.Owned)
			{
				// Unowned stills show no thumbnail, so any image left over from a previously shown
				// item is cleared.
				ClearCurrentImageData();
			}
			else
			{
				LoadImage(adaptor.ValueObject.ThumbnailPath);
			}
		}
		#endregion
	}
}
