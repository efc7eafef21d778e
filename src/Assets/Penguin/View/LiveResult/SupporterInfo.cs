/*
 * Shows the supporting player's profile card on the live result screen, with a button to send that
 * player a friend request. OnAwake loads and instantiates the card under container and hides it.
 * Setup shows and fills it only when supporter info exists. A click opens a yes/no confirmation,
 * and only Yes sends the request: success relabels the button and shows a message, while failure
 * shows the error text.
 */
using System;
using Penguin.DM;
using Penguin.View.Common.Dialog;
using Penguin.View.Common.UserBasic;
using UnityEngine;

namespace Penguin.View.LiveResult
{
	public class SupporterInfo : ViewBase
	{
		[SerializeField]
		private Transform container;
		[SerializeField]
		private GameObject tutorialBarrier;
		private EntryPoint entryPoint;
		/// <summary>
		/// Created in OnAwake, so Setup and ClickableFriendRequest depend on OnAwake having run.
		/// </summary>
		private Common.UserBasic.UserBasic supportUserInfo;

		public void BindEntryPoint(EntryPoint e)
		{
			entryPoint = e;
		}

		public void Setup()
		{
			LiveResultDM.SupporterInfo supportInfo = LiveResultDM.GetSupporterInfo();
			if (supportInfo != null)
			{
				supportUserInfo.gameObject.SetActive(true);
				supportUserInfo.Set(supportInfo);
				// The handler captures the supporter's user id for the confirmation and the
				// request.
				supportUserInfo.SetUniqueButtonClick(supportInfo.CanFriendRequest, delegate
				{
					OnClickFriendRequest(supportInfo.UserId);
				}, LocaleDM.GetText("live", "ui_View_LiveResult_SupporterInfo_1"));
			}
			// The barrier is shown only during the tutorial, whether or not a supporter exists.
			tutorialBarrier.SetActive(TutorialMainPlayDM.IsTutorial());
		}

		public void ClickableFriendRequest(bool clickable)
		{
			supportUserInfo.SetUniqueButtonClickable(clickable);
		}

		protected override void OnAwake()
		{
			GameObject gameObject = Penguin.Loader.AssetLoader.Load<GameObject>(AssetPath.UserBasicPath);
			GameObject gameObject2 = UnityEngine.Object.Instantiate(gameObject);
			supportUserInfo = gameObject2.GetComponent<Common.UserBasic.UserBasic>();
			supportUserInfo.transform.SetParent(container, false);
			supportUserInfo.gameObject.SetActive(false);
		}

		private void OnClickFriendRequest(int userId)
		{
			MessageDialog.Open(FriendDM.FriendDialogTitle, FriendDM.FriendRequestConfirmationDialogMessage, CommonDialog.DialogAttribute.YesButton | CommonDialog.DialogAttribute.NoButton, delegate(CommonDialog.ButtonType t, Jackpot.IMemory p)
			{
				if (t == CommonDialog.ButtonType.Yes)
				{
					SendFriendRequest(userId);
				}
			});
		}

		private void SendFriendRequest(int userId)
		{
			FriendDM.FriendRequest(userId, delegate
			{
				// After a successful request, the button gets a no-op handler and a different
				// label, so further clicks send nothing.
				supportUserInfo.SetUniqueButtonClick(true, delegate
				{
				}, LocaleDM.GetText("live", "ui_View_LiveResult_SupporterInfo_3"), false);
				MessageDialog.Open(FriendDM.FriendDialogTitle, FriendDM.FriendRequestDialogMessage);
			}, RequestErrorHandler);
		}

		private void RequestErrorHandler(string error)
		{
			MessageDialog.Open(FriendDM.FriendDialogTitle, error);
		}
	}
}
