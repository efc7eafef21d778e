/*
 * A scroll-list cell for one home background, driven by a SelectableAdaptor. RebindAdaptor
 * switches cell events off on the previous adaptor and on for the new one, so a reused cell only
 * drives its current adaptor. OnUpdateCell and OnRefreshCell both redraw the cell from the
 * adaptor's data. A button click is forwarded to the adaptor's click event, which BackgroundChange
 * routes to OnClickThumbnail.
 */
using Penguin.Extends;
using Penguin.View.Common;
using Penguin.View.Common.Scroll;
using UnityEngine;
using DM = Penguin.DM;
using Jigbox.Components;
using Jigbox.Delegatable;
namespace Penguin.View.Idol
{
	public class BackgroundThumbnail : AsyncImage, ICell, IRefreshEvent
	{
		/// <summary>
		/// 未所持オブジェクトのコンテナ
		/// </summary>
		[SerializeField]
		Transform lockContainer;

		/// <summary>
		/// 所持オブジェクトのコンテナ
		/// </summary>
		[SerializeField]
		Transform unlockContainer;

		/// <summary>
		/// 現在選択しているマーク
		/// </summary>
		[SerializeField]
		Transform selected;

		/// <summary>
		/// ボタン
		/// </summary>
		[SerializeField]
		SimpleButton button;

		SelectableAdaptor<DM.HomeBackgroundDM.HomeBackground> adaptor;

		public void RebindAdaptor(IAdaptor adaptor)
		{
			// 前Adaptorのイベント切断
			if (this.adaptor != null)
			{
				this.adaptor.SetCellEventEnabled(false);
			}
			this.adaptor = adaptor as SelectableAdaptor<DM.HomeBackgroundDM.HomeBackground>;
			// 新Adaptorのイベント有効化
			this.adaptor.SetCellEventEnabled(true);
		}

		public void OnUpdateCell()
		{
			UpdateView();
		}

		public void OnRefreshCell()
		{
			OnUpdateCell();
		}

		///<see cref="OnAwake"/>
		protected override void OnAwake()
		{
			button.AddEvent(InputEventType.OnClick, () =>
				{
					// Clicks before any adaptor is bound are ignored.
					if (adaptor != null)
					{
						adaptor.InvokeClickEvent();
					}
				});
		}

		/// <summary>
		/// ビューに反映
		/// </summary>
		private void UpdateView()
		{
			// Visibility is switched by scaling to zero rather than deactivating, so the objects
			// stay active in the hierarchy.
			lockContainer.localScale = adaptor.ValueObject.Owned ? Vector3.zero : Vector3.one;
			unlockContainer.localScale = adaptor.ValueObject.Owned ? Vector3.one : Vector3.zero;
			selected.localScale = adaptor.SelectedMark ? Vector3.one : Vector3.zero;
			LoadImage(adaptor.ValueObject.ThumbnailAssetPath);
		}
	}
}
