/*
 * Fills one ranking row: own-row and friend markers, rank, points, name, level, love icon and the
 * leader card thumbnail. The thumbnail prefab is loaded in OnAwake and instantiated under the
 * container the first time Setup runs. Later calls, such as when a list view reuses the cell, only
 * apply new data to that same thumbnail. Tapping the row opens a full-screen user detail dialog
 * for the user id stored by the latest Setup.
 */
using Penguin.Extends;
using Penguin.View.Common;
using Penguin.View.Common.Card;
using Penguin.View.Common.Dialog;
using Jigbox.Delegatable;
using Penguin.Loader;
using UnityEngine;
using UnityEngine.UI;
using static Penguin.DM.LiveEventDM;
using static Penguin.DM.LocaleDM;

namespace Penguin.View.LiveEvent
{
	public class RankingCell : ViewBase
	{
		[SerializeField]
		GameObject itsYou = null;
		[SerializeField]
		GameObject isFriend = null;
		[SerializeField]
		Jigbox.Components.TextView rankText = null;
		[SerializeField]
		LocalizedText eventPointText = null;
		[SerializeField]
		LocalizedText userNameText = null;
		[SerializeField]
		LocalizedText userLevelText = null;
		[SerializeField]
		RectTransform thumbnailContainer = null;
		[SerializeField]
		LoveIcon loveIcon = null;
		[SerializeField]
		Image itsYouOutline = null;
		[SerializeField]
		SimpleButton cellButton = null;

		private CardThumbnail cardThumbnail = null;

		private GameObject thumbnailPrefab = null;
		/// <summary>
		/// Overwritten on each Setup, so a tap opens the detail of the user the row currently
		/// shows.
		/// </summary>
		private int userId;

		#region Public Method
		public void Setup(LiveEventRankingUser rankingUser)
		{
			this.itsYou.SetActive(rankingUser.IsUser);
			this.itsYouOutline.enabled = rankingUser.IsUser;
			this.isFriend.SetActive(rankingUser.RankingUser.IsFriend);
			this.rankText.Text = rankingUser.EventRank;
			this.eventPointText.text = rankingUser.EventPoint;
			this.userId = rankingUser.RankingUser.UserId;
			this.userNameText.text = rankingUser.RankingUser.Name;
			this.userLevelText.text = rankingUser.RankingUser.Level.ToString();
			this.loveIcon.Setup(rankingUser.RankingUser.LeaderLoveLevel.ToString(), rankingUser.RankingUser.LeaderThemeColor);

			// The thumbnail shows rarity, attribute, level and rank, with the layout flags
			// combined bitwise.
			var info = new CardThumbnailObject(rankingUser.RankingUser.LeaderCardThumbnail, CardThumbnailLayout.Rarity | CardThumbnailLayout.Attribute | CardThumbnailLayout.Level | CardThumbnailLayout.Rank);

			// Each cell creates its thumbnail once and reuses it afterwards; thumbnailPrefab must
			// already have been loaded by OnAwake.
			if (this.cardThumbnail == null)
			{
				var instance = GameObject.Instantiate(thumbnailPrefab);
				// Passing false keeps the instance's local layout instead of its world position,
				// so it is placed relative to the container.
				instance.transform.SetParent(this.thumbnailContainer, false);
				this.cardThumbnail = instance.GetComponent<CardThumbnail>();
				this.cardThumbnail.ApplyValueObject(info, false);
			}
			else
			{
				this.cardThumbnail.ApplyValueObject(info, false);
			}
		}
		#endregion

		#region OverrideMethod
		protected override void OnAwake()
		{
			this.cellButton.AddEvent(Jigbox.Components.InputEventType.OnClick, OnClickCellButton);
			this.thumbnailPrefab = AssetLoader.Load<GameObject>(AssetPath.CardThumbnailPath);
		}
		#endregion

		#region Private Method
		private void OnClickCellButton()
		{
			var parameter = UserDetailDialogItem.CreateParameter(this.userId);
			FullScreenDialog.Open(AssetPath.UserDetailDialogItemPath, parameter);
		}
		#endregion
	}
}
