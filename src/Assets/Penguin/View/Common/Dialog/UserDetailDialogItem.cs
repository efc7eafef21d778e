/*
 * Shows one user's details in a full-screen dialog with four tab panels and a card image.
 * CreateParameter packs a user id that Setup reads back. LoadDM fetches that user's detail, stores
 * it and fills the UI, and LoadAssets loads the card prefab. OnOpen needs both results, because it
 * instantiates the prefab under cardParent and gives it the detail's card image. When the detail
 * belongs to the current user, the name field is editable, and backing out first saves the name
 * and message text before the dialog closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jigbox.Components;
using Penguin.AsyncRunner;
using Penguin.DM;
using Penguin.Extends;
using Penguin.Loader;
using Penguin.View.Common.Card;
using Jackpot;
using Penguin.View.Common.Dialog;
using UnityEngine;
using UnityEngine.UI;

namespace Penguin.View.Common.Dialog
{
	public class UserDetailDialogItem : FullScreenDialogItemBase, ITabbedPaneContents
	{
		[SerializeField] private InputField   playerNameField;
		[SerializeField] private GameObject   playerNameInputIcon;
		[SerializeField] private InputField   messageField;
		[SerializeField] private LocalizedText level;
		[SerializeField] private UserProfile   profile;
		[SerializeField] private UserLove      love;
		[SerializeField] private HeartLink     heartLink;
		[SerializeField] private UserLive      live;
		[SerializeField] private RectTransform cardParent;
		public override bool HasTitle
		{
			get
			{
				return false;
			}
		}
		public override BackgroundTheme BackgroundTheme
		{
			get
			{
				// Reads the fetched detail, so this only has a value after LoadDM has delivered a
				// result.
				return detail.BackgroundTheme;
			}
		}
		/// <summary>
		/// Shared key, so the memory built by CreateParameter is the one Setup can read.
		/// </summary>
		private static readonly String    UserIdKey = "UserIdKey";
		private UserDetailDM.UserDetail detail;
		private Int32            userId;
		private GameObject       cardPrefab;
		private GameObject       cardObject;
		public static IMemory CreateParameter(Int32 userId)
		{
			var param = new Memory();
			param.Set(UserIdKey, userId);
			return param;
		}
		public override ICompleter LoadDM()
		{
			// Completion is signalled only after the detail is stored and UpdateUI has run, so
			// anything waiting on this completer sees a filled UI.
			return new Completer(complete => {
				UserDetailDM.GetUserDetail(this.userId, detail => {
					this.detail = detail;
					this.UpdateUI();
					complete.NullSafeInvoke();
				});
			});
		}
		public override IAsyncOperation LoadAssets()
		{
			return AssetLoader.LoadAsync<GameObject>(AssetPath.CardPath, pool => this.cardPrefab = pool);
		}
		public override void Setup(IMemory parameter)
		{
			// LoadDM uses this id, so Setup has to run before LoadDM.
			this.userId = parameter.Get<Int32>(UserIdKey);
			playerNameField.onValidateInput += UserInfoDM.ValidateName;
			messageField.onValidateInput    += UserInfoDM.ValidateMessage;
		}
		public override void OnOpen()
		{
			// The card is instantiated on the first opening only and reused on later ones.
			if (this.cardObject == null) {
				this.cardObject            = GameObject.Instantiate(this.cardPrefab);
				this.cardObject.transform.localScale = Vector3.one;
			}
			var card  = this.cardObject.GetComponent<Card.Card>();
			var trans = card.transform as RectTransform;
			// Size is copied from the parent before reparenting with worldPositionStays false, so
			// the card keeps these local values inside cardParent.
			trans.sizeDelta = cardParent.sizeDelta;
			card.transform.SetParent(this.cardParent, false);
			card.SetCardImage(detail.CardImage);
			card.SetParentSize();
		}
		public void TabChanged(TabbedPane tabbedPane, BasicToggle activeTab, Int32 activeTabIndex)
		{
			UpdateTabItem(activeTabIndex);
		}
		public override void OnBack()
		{
			// For the user's own profile the dialog closes only from the success callback. On
			// failure ErrorCallback shows the errors and the dialog stays open.
			if (detail.IsMine) {
				SettingsDM.UpdateProfile(playerNameField.text, messageField.text, UpdateSccessCallBack, this.ErrorCallback);
			} else {
				base.OnBack();
			}
		}
		private void UpdateSccessCallBack(Boolean isUpdateUserName)
		{
			if (isUpdateUserName) {
				// A changed name closes the dialog only after the message dialog's button is
				// pressed.
				MessageDialog.Open(SettingsDM.UserNameSettingTitle, SettingsDM.UserNameSettingMessage, (buttonType, param) => base.OnBack());
			} else {
				base.OnBack();
			}
		}
		/// <summary>
		/// Index 0 shows profile, 1 heart link, 2 love and 3 live, and the card shows on tabs 0 and
		/// 1. Any other index hides every panel and the card.
		/// </summary>
		private void UpdateTabItem(Int32 index)
		{
			profile.gameObject.SetActive(index == 0);
			heartLink.gameObject.SetActive(index == 1);
			love.gameObject.SetActive(index == 2);
			live.gameObject.SetActive(index == 3);
			cardParent.gameObject.SetActive(index == 0 || index == 1);
		}
		private void UpdateUI()
		{
			level.text               = detail.Level.ToString();
			playerNameField.text     = detail.Name;
			playerNameField.enabled  = detail.IsMine;
			playerNameInputIcon.gameObject.SetActive(detail.IsMine);

			profile.Setup(detail);
			love.Setup(detail);
			heartLink.Setup(detail);
			live.Setup(detail);
			// Each load resets the view to the first tab.
			this.UpdateTabItem(0);
		}
		private void ErrorCallback(IList<String> error)
		{
			// One error per line; two messages give a two-line body.
			MessageDialog.Open(SettingsDM.UseNameSettingErrorTitle, String.Join("\n", error.ToArray()));
		}
	}
}
