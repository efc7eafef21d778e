/*
 * Builds the home-screen banner carousel from a list of banner records, adding one bullet
 * indicator per banner when there are two or more. SetupBanners rebuilds only when the list
 * differs from the last applied one by count or image path: it clears old cells and bullets, then
 * creates a banner cell per record and a bullet that jumps the carousel to its index. Carousel
 * index changes highlight the matching bullet through OnChangeCarousel, and the flick handlers
 * step the carousel by one cell.
 */
using Jigbox.Components;
using Jigbox.Delegatable;
using Jigbox.Gesture;
using Penguin.DM;
using Penguin.DM.Dbapi;
using Penguin.View.Common;
using Penguin.View.Common.Bullets;
using Products.Scripts.Components.Carousel;
using BasicCarouselTransition = Products.Scripts.Components.Carousel.BasicCarouselTransition;
using System.Collections.Generic;
using UnityEngine;

namespace Penguin.View.Home
{
	public class Banner : ViewBase
	{
		/// <summary>
		/// Handed to each banner item as it is created, so BindEntryPoint has to run before
		/// SetupBanners.
		/// </summary>
		private EntryPoint entryPoint = null;

		[SerializeField]
		private GameObject bannerItemObject = null;

		[SerializeField]
		private Carousel carousel = null;

		[SerializeField]
		private GameObject bulletItemObject = null;

		[SerializeField]
		private BulletControllerBase bulletcontrollerBase = null;

		/// <summary>
		/// Last list applied; stays null until the first call to SetupBanners and is what
		/// IsNeedBannerUpdate compares against.
		/// </summary>
		private List<HomeDM.Banner> bannerList = null;

		public void BindEntryPoint(EntryPoint e)
		{
			entryPoint = e;
		}

		public void SetupBanners(List<HomeDM.Banner> bannerList)
		{
			if(!IsNeedBannerUpdate(bannerList))
			{
				return;
			}

			this.bannerList = bannerList;

			//前のバナーとしるしは消してから作り直す
			carousel.RemoveAllCell();
			// Walks backwards because DestroyImmediate detaches the child at once and shifts later
			// indices, so a forward loop would skip every other bullet.
			for (var i = bulletcontrollerBase.transform.childCount - 1; i >= 0; i--)
			{
				DestroyImmediate(bulletcontrollerBase.transform.GetChild(i).gameObject);
			}

			var dmBanners = this.bannerList.ToArray();

			bool isAvailableBanner = dmBanners != null && dmBanners.Length > 0;

			// An empty list hides the whole banner view, and setup stops after the old content is
			// cleared.
			gameObject.SetActive(isAvailableBanner);

			if (!isAvailableBanner)
			{
				return;
			}

			//バナーが1つの時はコンテンツのドラッグを出来ないように
			carousel.DisableScroll = dmBanners.Length == 1;

			//バナーの数だけ表示
			for (var i = 0; i < dmBanners.Length; i++)
			{
				var targetIndex = i;

				//バナーが1つの時はしるしは無しにする
				if (dmBanners.Length > 1)
				{
					var bullet = Instantiate(bulletItemObject);
					bullet.SetActive(true);

					var bulletComponent = bullet.GetComponent<Penguin.View.Common.Bullets.Bullet>();
					bulletComponent.Initialize(targetIndex, 
						(selectIndex) =>
						{
							// Tapping a bullet shows its cell with animation.
							carousel.ShowCellAt(selectIndex, isAnimation: true);
						});

					bulletcontrollerBase.AddBullet(bullet);
				}

				var banner = Instantiate(bannerItemObject);
				banner.SetActive(true);

				var bannerItem = banner.GetComponent<BannerItem>();
				bannerItem.BindEntryPoint(entryPoint);
				bannerItem.Setup(dmBanners[targetIndex]);

				carousel.AddCell(banner);
			}

			// Laid out once, after all cells are added.
			carousel.Relayout();

			//チェンジのイベントを生成
			carousel.AddChangeIndexEvent(OnChangeCarousel);
		}

		private void OnChangeCarousel(int index)
		{
			if(bulletcontrollerBase != null)
			{
				bulletcontrollerBase.ChangeBulletAt(index);
			}
		}

		/// <summary>
		/// Returns true on the first call, on a different count, or when any position has a
		/// different image path: [a,b] against [a,c] returns true at index 1, while the same paths
		/// in the same order return false even if other fields changed.
		/// </summary>
		private bool IsNeedBannerUpdate(List<HomeDM.Banner> bannerList)
		{
			if (this.bannerList == null)
			{
				//初回は通過
				return true;
			}

			if (this.bannerList.Count != bannerList.Count)
			{
				//数が違う場合は適時更新を行う
				return true;
			}

			for (int i = 0; i < bannerList.Count; i++)
			{
				if (this.bannerList[i].ImagePath != bannerList[i].ImagePath)
				{
					//pathが変わっているものがある場合は更新する
					return true;
				}
			}

			return false;
		}

		[AuthorizedAccess]
		void FlickLeft(FlickGestureEventData data)
		{
			// Threshold is half a cell's width: with a 600-wide cell it is 300, so a 120
			// horizontal flick moves to the next cell and a 300 or longer one does not step here.
			var half = carousel.CellLayoutGroup.cellSize.x * 0.5f;
			var distance = Mathf.Abs((data.Position - data.BeginPosition).x);
			if (distance < half)
			{
				carousel.ChangeNextCell();
				((Products.Scripts.Components.Carousel.BasicCarouselTransition)carousel.TransitionBase).MoveContentBlockOnce = true;
			}
		}

		[AuthorizedAccess]
		void FlickRight(FlickGestureEventData data)
		{
			var half = carousel.CellLayoutGroup.cellSize.x * 0.5f;
			// Uses the signed horizontal difference against the same half-cell threshold, so a 120
			// rightward flick with a 600-wide cell steps back one cell.
			var distance = (data.Position - data.BeginPosition).x;
			if (distance < half)
			{
				carousel.ChangePrevCell();
				((Products.Scripts.Components.Carousel.BasicCarouselTransition)carousel.TransitionBase).MoveContentBlockOnce = true;
			}
		}
	}
}
