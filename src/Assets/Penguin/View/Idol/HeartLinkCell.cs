/*
 * Displays an idol's heart link as a thumbnail, total and next points, and a row of heart images.
 * Of the row, MaxRank hearts are visible and the earned ones are filled. Either Setup overload
 * fills the view, but only the IdolFriendshipDM overload stores HeartLink. PlayAnimation needs
 * that stored value to fill hearts from BeforeRank up to Rank one by one. Each heart gets an
 * effect and a sound, then waits HeartEffectDelay seconds before the next.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Penguin.AsyncRunner;
using Penguin.Extends;
using Penguin.View.Common;
using UnityEngine;
using UnityEngine.UI;
using DM = Penguin.DM;
namespace Penguin.View.Idol
{
	public class HeartLinkCell : AsyncImage
	{
		/// <summary>
		/// Seconds each heart's effect stays visible before that step completes.
		/// </summary>
		const float HeartEffectDelay = 1.0f;

		/// <summary>
		/// 総ポイント
		/// </summary>
		[SerializeField]
		private LocalizedText totalPoint;

		/// <summary>
		/// 次のハートまでのポイント
		/// </summary>
		[SerializeField]
		private LocalizedText nextPoint;

		/// <summary>
		/// ハートランクコンテナ
		/// </summary>
		[SerializeField]
		private Transform rankContainer;

		/// <summary>
		/// ハートイメージ
		/// </summary>
		[SerializeField]
		private Image heartImage;

		/// <summary>
		/// ハートの土台
		/// </summary>
		[SerializeField]
		private Image heartBaseImage;

		[SerializeField]
		GameObject effectPrefab;

		[SerializeField]
		Image[] heartImages;

		public DM.IdolFriendshipDM.HeartLink HeartLink { get; private set; }

		/// <summary>
		/// Both sprites are copied from the template images in SetHeartLink, so Setup must run
		/// before PlayAnimation.
		/// </summary>
		Sprite heartSprite;

		Sprite heartBaseSprite;

		public void Setup(DM.IdolFriendshipDM.HeartLink heartLink)
		{
			HeartLink = heartLink;
			SetHeartLink(heartLink);
			for (int i = 0; i < heartImages.Length; ++i)
			{
				// E.g. with six images, MaxRank 5 and BeforeRank 2: images 0 and 1 are filled, 2
				// to 4 show the base, and 5 is hidden.
				heartImages[i].gameObject.SetActive(i < heartLink.MaxRank);
				heartImages[i].sprite = i < heartLink.BeforeRank ? heartSprite : heartBaseSprite;
			}
		}

		public void Setup(DM.UserDetailDM.HeartLink heartLink)
		{
			SetHeartLink(heartLink);
			for (int i = 0; i < heartImages.Length; ++i)
			{
				heartImages[i].gameObject.SetActive(i < heartLink.MaxRank);
				// This overload fills hearts up to the final Rank at once and leaves HeartLink
				// unset.
				heartImages[i].sprite = i < heartLink.Rank ? heartSprite : heartBaseSprite;
			}
		}

		/// <summary>
		/// アニメーションを再生
		/// </summary>
		public void PlayAnimation()
		{
			// Only active images are collected, in hierarchy order, so hidden hearts beyond
			// MaxRank are excluded.
			var images = rankContainer.GetComponentsInChildren<Image>(false);
			// E.g. BeforeRank 2 and Rank 4 select indices 2 and 3, the hearts earned since last
			// time.
			var animTargets = images.Where((img, index) =>
				index >= HeartLink.BeforeRank &&
				index < HeartLink.Rank);
			Runner.Run(PlayHeartEffect(animTargets));
		}


		private void SetHeartLink(Penguin.DM.IHeartLink heartLink)
		{
			heartSprite = heartImage.sprite;
			heartBaseSprite = heartBaseImage.sprite;
			LoadImage(heartLink.IdolThumbnailPath);
			totalPoint.text = heartLink.TotalPoint;
			nextPoint.text = heartLink.NextPoint;
		}

		private IEnumerator<ICompleter> PlayHeartEffect(IEnumerable<Image> imgs)
		{
			foreach (var img in imgs)
			{
				yield return new Completer((complete) =>
				{
					// One effect object is reparented and centred on each heart in turn.
					effectPrefab.transform.parent = img.rectTransform;
					effectPrefab.transform.localPosition = Vector3.zero;
					img.sprite = heartSprite;
					effectPrefab.SetActive(true);
					Sound.Instance.Play(DM.IdolFriendshipDM.GetChangeRankEffectSE());
					Jackpot.Scheduler.DelaySeconds(HeartEffectDelay, () =>
					{
						effectPrefab.SetActive(false);
						// Signals the Completer that this heart's step has finished.
						complete.Invoke();
					});
				});
			}
		}
	}
}
