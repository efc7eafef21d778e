/*
 * Runs the friend dialog, which has four tabs: friends, received requests, sent requests and user
 * search. The three friend lists come from FriendDM and are kept in fields. Every server call
 * (load, approve, cancel, remove, request, refuse all, error re-fetch) replaces all three lists
 * with the lists its callback returns. UpdateScrollItem rebuilds the scroll cells for the active
 * tab. It gives each cell a click handler for that tab, plus the button text and sprite parameters
 * that FriendItem reads. Search state lives in FriendSearch, which calls back into
 * UpdateScrollItem through its ViewUpdater.
 */
using Jigbox.Components;
using Jigbox.Delegatable;
using Penguin.DM;
using SelmeVel.Structure;
using Penguin.DM.Dbapi;
using Penguin.View.Common;
using Penguin.View.Common.Dialog;
using Penguin.View.Common.Scroll;
using Penguin.View.Common.UserBasic;
using Penguin.Extends;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Jackpot;

namespace Penguin.View.Friend
{
	/// <summary>
	/// フレンドダイアログ
	/// </summary>
	public class FriendDialogItem : CommonDialogItemBase
	{
		/// <summary>
		/// スクロールリスト
		/// </summary>
		[SerializeField]
		private PenguinScrollList scrollList;

		/// <summary>
		/// The active index picks the list that UpdateScrollItem shows: 1 is received requests, 2
		/// is sent requests, 3 is search, and any other index, including 0, is the friend list.
		/// </summary>
		[SerializeField]
		private ToggleGroup tabGroup;

		/// <summary>
		/// Holds the friend count and the friend limit, written by UpdateFriendCount.
		/// </summary>
		[SerializeField]
		private LocalizedText friendCountLabel;

		/// <summary>
		/// 承認待ちのオブジェクト
		/// </summary>
		[SerializeField]
		private GameObject receivedFriendRequestCount;

		/// <summary>
		/// 承認待ちの件数
		/// </summary>
		[SerializeField]
		private LocalizedText receivedFriendRequestCountLabel;

		/// <summary>
		/// Shown only on the search tab, when the search result is null or empty; UpdateScrollItem
		/// hides it first on every refresh.
		/// </summary>
		[SerializeField]
		private SimpleButton reSearchButton;

		/// <summary>
		/// Shown only on the received-requests tab; pressing it opens a Yes/No confirmation whose
		/// answer goes to OnClickRefuseAll.
		/// </summary>
		[SerializeField]
		private SimpleButton refuseAllButton;

		/// <summary>
		/// Shared message line for empty lists and failed searches. Each tab rewrites it, and
		/// FriendSearch puts server error text here through SetNoMatchUserSearchText.
		/// </summary>
		[SerializeField]
		private LocalizedText messageText;

		/// <summary>
		/// Owns the search inputs and results; UpdateSearchResult reads its Searched and
		/// SearchResult state.
		/// </summary>
		[SerializeField]
		private FriendSearch searchTab;

		/// <summary>
		/// 承認済みのフレンド一覧
		/// </summary>
		private IList<OtherUser> friendList;

		/// <summary>
		/// 承認待ちのフレンド一覧
		/// </summary>
		private IList<OtherUser> receivedList;

		/// <summary>
		/// 送りのフレンド一覧
		/// </summary>
		private IList<OtherUser> sendList;

		/// <summary>
		/// ダイアログの属性
		/// </summary>
		/// <value>The attribute.</value>
		public override CommonDialog.DialogAttribute Attribute {
			get {
				// The flags combine, so the dialog gets both a close button and the large
				// horizontal layout.
				return CommonDialog.DialogAttribute.CloseButton | CommonDialog.DialogAttribute.HorizonLarge;
			}
		}

		/// <summary>
		/// ダイアログのタイトル
		/// </summary>
		/// <value>The title.</value>
		public override string Title {
			get {
				return FriendDM.Title;
			}
		}

		/// <summary>
		/// DM層へのデータのロード
		/// </summary>
		/// <returns>The DM.</returns>
		public override AsyncRunner.ICompleter LoadDM()
		{
			// The completer finishes only when the friend-list fetch calls back, so the dialog's
			// loading waits for the server data.
			return new AsyncRunner.Completer((complete) => {
				FriendDM.FetchFriendList((f, r, s) => {
					// All three lists must be stored before the Update calls below, because those
					// methods read these fields to build cells and counts.
					this.friendList = f;
					this.receivedList = r;
					this.sendList = s;

					UpdateScrollItem();
					UpdateFriendCount();
					UpdateReceivedFriendRequestCount();
					// Completion is signalled after the views are filled, so the dialog never
					// shows before its cells are bound.
					complete.NullSafeInvoke();
				});
			});
		}

		/// <summary>
		/// ダイアログが閉じられるときに行う処理
		/// </summary>
		/// <remarks>OnCloseFinishedで呼び出されます。</remarks>
		public override void OnClose()
		{
			// Drops the bound cells so they don't linger when the dialog closes.
			scrollList.ClearAllCells();
		}

		/// <summary>
		/// 検索結果を表示しない際のメッセージを設定する
		/// </summary>
		/// <remarks>
		/// 検索タブの検索結果タブで表示される
		/// </remarks>
		public void SetNoMatchUserSearchText(string text)
		{
			// UpdateScrollItem also writes this label, so text set here lasts only until the next
			// refresh.
			messageText.text = text;
		}

		protected override void OnAwake()
		{
			reSearchButton.AddEvent(InputEventType.OnClick, OnClickReSearchButton);
			refuseAllButton.AddEvent(InputEventType.OnClick, () => {
				MessageDialog.Open(
					FriendDM.FriendDialogTitle,
					FriendDM.RefuseAllDialogConfirmationMessage,
					CommonDialog.DialogAttribute.YesButton | CommonDialog.DialogAttribute.NoButton,
					OnClickRefuseAll);
			});
			// Lets FriendSearch refresh this dialog's list after a search succeeds or fails. It
			// must be set here, in OnAwake, because FriendSearch calls ViewUpdater without a null
			// check.
			searchTab.ViewUpdater = UpdateScrollItem;
		}

		/// <summary>
		/// フレンド申請を承認するか確認のダイアログを表示する
		/// </summary>
		/// <param name="adaptor">アダプター</param>
		private void OpenApprovalPendingDialog(IAdaptor adaptor)
		{
			// Cells on the received tab carry CellAdaptor<OtherUser>, so the cast yields the user
			// whose request is being answered.
			var otherUser = (adaptor as CellAdaptor<OtherUser>).ValueObject;
			OpenYesNoDialog(FriendDM.FriendDialogTitle, FriendDM.ApprovalDialogConfirmationMessage, () => {
				// Nothing is redrawn here. The refresh runs when the user dismisses the completion
				// dialog opened below.
				FriendDM.ApprovalRequest(otherUser.UserId, (f, r, s) => {
					friendList = f;
					receivedList = r;
					sendList = s;

					// UIの入れ替え処理は起きているのはダイアログを閉じたタイミング
					OpenCompleteDialog(FriendDM.FriendDialogTitle, FriendDM.ApprovalDialogMessage);
				}, RequestErrorHandler);
			}, null);
		}

		/// <summary>
		/// フレンド申請をキャンセルするか確認のダイアログを表示する
		/// </summary>
		/// <param name="adaptor">アダプター</param>
		private void OpenCancelRequestDialog(IAdaptor adaptor)
		{
			var otherUser = (adaptor as CellAdaptor<OtherUser>).ValueObject;
			OpenConfirmationDialog(FriendDM.FriendDialogTitle, FriendDM.CancelRequestDialogConfirmationMessage, () => {
				// Unlike approval, this callback redraws the list right away and again when the
				// completion dialog closes, so the cancelled request disappears at once.
				FriendDM.CancelRequest(otherUser.UserId, (f, r, s) => {
					friendList = f;
					receivedList = r;
					sendList = s;
					OpenCompleteDialog(FriendDM.FriendDialogTitle, FriendDM.CancelRequestDialogMessage);
					UpdateScrollItem();
				}, RequestErrorHandler);
			});
		}

		/// <summary>
		/// フレンドを解除するか確認のダイアログを表示する
		/// </summary>
		/// <param name="adaptor">アダプター</param>
		private void OpenRejectRequestDialog(IAdaptor adaptor)
		{
			var otherUser = (adaptor as CellAdaptor<OtherUser>).ValueObject;
			OpenConfirmationDialog(FriendDM.FriendDialogTitle, FriendDM.RejectRequestDialogConfirmationMessage, () => {
				// The list is redrawn only after the completion dialog is dismissed, through
				// OpenCompleteDialog.
				FriendDM.RemoveFriend(otherUser.UserId, (f, r, s) => {
					friendList = f;
					receivedList = r;
					sendList = s;
					OpenCompleteDialog(FriendDM.FriendDialogTitle, FriendDM.RejectRequestDialogMessage);
				}, RequestErrorHandler);
			});
		}

		/// <summary>
		/// フレンド申請をするか確認のダイアログを表示する
		/// </summary>
		/// <param name="adaptor">アダプター</param>
		private void OpenFriendRequestDialog(IAdaptor adaptor)
		{
			var otherUser = (adaptor as CellAdaptor<OtherUser>).ValueObject;
			// A request is blocked when the friend list is exactly at the limit. For example, with
			// a limit of 50 and 50 friends, the error message shows and no confirmation opens.
			if (friendList.Count == Constant.MaxFriendCount) {
				MessageDialog.Open(FriendDM.FriendDialogTitle, FriendDM.FriendRequestFriendMaxErrorDialogMessage);
				return;
			}

			OpenConfirmationDialog(FriendDM.FriendDialogTitle, FriendDM.FriendRequestConfirmationDialogMessage, () => {
				FriendDM.FriendRequest(otherUser.UserId, (f, r, s) => {
					friendList = f;
					receivedList = r;
					sendList = s;

					OpenCompleteDialog(FriendDM.FriendDialogTitle, FriendDM.FriendRequestDialogMessage);

					// 申請済みのユーザーには再度フレンドリクエストできないように更新する
					var searchResultUser = (SearchResultUser)otherUser;
					// FriendItem.OnUpdateCell reads EnableFriendRequest to enable or disable the
					// cell's button. UpdateValueObject stores the changed user back into the
					// adaptor so the next redraw greys the button out.
					searchResultUser.EnableFriendRequest = false; // こうしないとボタンのグレーアウトが反映されない
					(adaptor as CellAdaptor<OtherUser>).UpdateValueObject(searchResultUser);

					UpdateScrollItem();
				}, RequestErrorHandler);
			});
		}

		/// <summary>
		/// yesの時のみコールバックする確認ダイアログを表示する
		/// </summary>
		/// <param name="title">Title.</param>
		/// <param name="message">Message.</param>
		/// <param name="yesCallback">Yes.</param>
		private void OpenConfirmationDialog(string title, string message, Action yesCallback)
		{
			// Any answer other than Yes, including No, closes the dialog without calling back.
			MessageDialog.Open(title, message, CommonDialog.DialogAttribute.YesButton | CommonDialog.DialogAttribute.NoButton, (t, p) => {
				if (t == CommonDialog.ButtonType.Yes) {
					yesCallback.NullSafeInvoke();
				}
			});
		}

		/// <summary>
		/// yes no 確定のダイアログを表示する
		/// </summary>
		/// <param name="title">Title.</param>
		/// <param name="message">Message.</param>
		/// <param name="yesCallback">Yes.</param>
		/// <param name="noCallback">No.</param>
		private void OpenYesNoDialog(string title, string message, Action yesCallback, Action noCallback)
		{
			MessageDialog.Open(title, message, CommonDialog.DialogAttribute.YesButton | CommonDialog.DialogAttribute.NoButton, (t, p) => {
				// The No callback is optional; approval passes null, so pressing No only closes
				// the dialog.
				if (t == CommonDialog.ButtonType.No && noCallback != null) {
					noCallback.NullSafeInvoke();
				}

				if (t == CommonDialog.ButtonType.Yes) {
					yesCallback.NullSafeInvoke();
				}
			});
		}

		/// <summary>
		/// 処理の完了を通知するダイアログを表示する
		/// </summary>
		/// <param name="title">Title.</param>
		/// <param name="message">Message.</param>
		private void OpenCompleteDialog(string title, string message)
		{
			// All three views are refreshed only when the user dismisses the completion message,
			// so the list changes after the dialog closes.
			MessageDialog.Open(title, message, (t, p) => {
				UpdateScrollItem();
				UpdateFriendCount();
				UpdateReceivedFriendRequestCount();
			});
		}

		/// <summary>
		/// リクエスト失敗時のエラーハンドリング
		/// </summary>
		/// <param name="error">Error.</param>
		private void RequestErrorHandler(string error)
		{
			// After the error is dismissed, all three lists are fetched again so the dialog
			// matches the server even if the failed request partly applied.
			MessageDialog.Open(FriendDM.FriendDialogTitle, error, (t, p) => {
				FriendDM.FetchFriendList((f, r, s) => {
					this.friendList = f;
					this.receivedList = r;
					this.sendList = s;
					UpdateScrollItem();
					UpdateFriendCount();
					UpdateReceivedFriendRequestCount();
				});
			});
		}

		// View用ハンドラ

		/// <summary>
		/// タブをクリックした時のハンドラ
		/// トグルグループの処理を計算した直後に実行される
		/// </summary>
		[AuthorizedAccess]
		private void OnActiveTabChanged()
		{
			// Setup clears any earlier search result, so switching tabs always reopens the search
			// form blank.
			searchTab.Setup();
			UpdateScrollItem();
		}

		/// <summary>
		/// 一括拒否のクリック
		/// </summary>
		private void OnClickRefuseAll(CommonDialog.ButtonType type, IMemory memory)
		{
			// Only Yes triggers the server call. The refresh redraws the list and the pending
			// badge but not the friend count, because refusing requests doesn't change the friend
			// list.
			if (type == CommonDialog.ButtonType.Yes) {
				FriendDM.RefuseAllRequest((f, r, s) => {
					this.friendList = f;
					this.receivedList = r;
					this.sendList = s;

					UpdateScrollItem();
					UpdateReceivedFriendRequestCount();
				});
			}
		}

		/// <summary>
		/// ユーザー検索再検索ボタンのタップ
		/// </summary>
		/// <remarks>検索結果がnullまたは空の場合のみ表示される</remarks>
		private void OnClickReSearchButton()
		{
			// Resets the search state so UpdateSearchResult shows the input form again.
			searchTab.Setup();
			UpdateScrollItem();
		}

		/// <summary>
		/// スクロールのアイテムをタブの状態に合わせて更新する
		/// </summary>
		private void UpdateScrollItem()
		{
			// Everything optional is hidden first, so each case below turns on only the widgets
			// its tab needs.
			messageText.gameObject.SetActive(false);
			refuseAllButton.gameObject.SetActive(false);
			searchTab.gameObject.SetActive(false);
			reSearchButton.gameObject.SetActive(false);

			// ListBoxのアイテムの更新を行う
			switch (tabGroup.ActiveToggleIndex)
			{
				case 1: // 承認待ちタブ
					{
						// アイテム作成
						var adaptors = CellAdaptor<OtherUser>.CreateAdaptorList(receivedList, OpenApprovalPendingDialog);

						// スプライトタイプ登録
						var uniqueButtonSpriteType = UserBasicUniqueButtonSprite.SpriteType.Red;

						// タブごとのパラメータを追加
						for (int i = 0; i < adaptors.Count; i++)
						{
							// ユニークボタンのテキスト登録
							adaptors[i].AddParameter(FriendItem.UniqueButtonTextKey, LocaleDM.GetText("friend","ui_View_Friend_FriendDialogItem_14"));
						}

						refuseAllButton.gameObject.SetActive(true);
						// The button stays visible on this tab but only accepts taps when there is
						// at least one pending request.
						refuseAllButton.Clickable = adaptors.Count != 0;

						// The message shows only when the list is empty, but its text is set in
						// every case so it is ready when shown.
						messageText.gameObject.SetActive(adaptors.Count == 0);
						messageText.text = LocaleDM.GetText("friend","ui_View_Friend_FriendDialogItem_20");

						foreach (var a in adaptors)
						{
							a.AddParameter(FriendItem.UniqueButtonSpriteTypeKey, uniqueButtonSpriteType);
						}

						// Rebinding replaces every cell, and the jump below resets the scroll to
						// the first row.
						scrollList.BindAdaptors(adaptors);

						scrollList.JumpByIndex(0);

						break;
					}
				// Sent requests have no bulk action, so refuseAllButton stays hidden here.
				case 2: // 送りタブ
					{
						// アイテム作成
						var adaptors = CellAdaptor<OtherUser>.CreateAdaptorList(sendList, OpenCancelRequestDialog);

						// スプライトタイプ登録
						var uniqueButtonSpriteType = UserBasicUniqueButtonSprite.SpriteType.White;

						// タブごとのパラメータを追加
						for (int i = 0; i < adaptors.Count; i++)
						{
							// ユニークボタンのテキスト登録
							adaptors[i].AddParameter(FriendItem.UniqueButtonTextKey, LocaleDM.GetText("friend", "ui_View_Friend_FriendDialogItem_15"));
						}

						messageText.gameObject.SetActive(adaptors.Count == 0);
						messageText.text = LocaleDM.GetText("friend","ui_View_Friend_FriendDialogItem_21");

						foreach (var a in adaptors)
						{
							a.AddParameter(FriendItem.UniqueButtonSpriteTypeKey, uniqueButtonSpriteType);
						}

						scrollList.BindAdaptors(adaptors);

						scrollList.JumpByIndex(0);

						break;
					}
				// The search form and result panel are shown, and UpdateSearchResult decides
				// between the form, a message or the result cells.
				case 3: // 検索タブ
					{
						searchTab.gameObject.SetActive(true);

						// アイテム作成
						var adaptors = UpdateSearchResult();

						// スプライトタイプ登録
						var uniqueButtonSpriteType = UserBasicUniqueButtonSprite.SpriteType.Red;

						// タブごとのパラメータを追加
						for (int i = 0; i < adaptors.Count; i++)
						{
							// ユニークボタンのテキスト登録
							adaptors[i].AddParameter(FriendItem.UniqueButtonTextKey, LocaleDM.GetText("friend","ui_View_Friend_FriendDialogItem_16"));
						}

						foreach (var a in adaptors)
						{
							a.AddParameter(FriendItem.UniqueButtonSpriteTypeKey, uniqueButtonSpriteType);
						}

						scrollList.BindAdaptors(adaptors);

						scrollList.JumpByIndex(0);

						break;
					}
				// Any index not matched above, including 0, shows the accepted friend list with
				// the remove-friend handler.
				default: // フレンド一覧
					{
						// アイテムの作成
						var adaptors = CellAdaptor<OtherUser>.CreateAdaptorList(friendList, OpenRejectRequestDialog);

						// スプライトタイプ登録
						var uniqueButtonSpriteType = UserBasicUniqueButtonSprite.SpriteType.Blue;

						// タブごとのパラメータを追加
						for (int i = 0; i < adaptors.Count; i++)
						{
							// ユニークボタンのテキスト登録
							adaptors[i].AddParameter(FriendItem.UniqueButtonTextKey, LocaleDM.GetText("friend","ui_View_Friend_FriendDialogItem_17"));
						}

						messageText.gameObject.SetActive(adaptors.Count == 0);
						messageText.text = LocaleDM.GetText("friend","ui_View_Friend_FriendDialogItem_22");

						foreach (var a in adaptors)
						{
							a.AddParameter(FriendItem.UniqueButtonSpriteTypeKey, uniqueButtonSpriteType);
						}

						scrollList.BindAdaptors(adaptors);

						scrollList.JumpByIndex(0);

						break;
					}
			}
		}

		/// <summary>
		/// フレンド数を更新する
		/// </summary>
		private void UpdateFriendCount()
		{
			// Passes the current count and the limit as the first and second format arguments of
			// the localized text.
			friendCountLabel.text = string.Format(LocaleDM.GetText("friend","ui_View_Friend_FriendDialogItem_18"), friendList.Count, Constant.MaxFriendCount);
		}

		private void UpdateReceivedFriendRequestCount()
		{
			var receivedCount = receivedList.Count;
			// The badge hides at zero; with three pending requests it shows and reads "3".
			receivedFriendRequestCount.SetActive(receivedCount != 0);
			receivedFriendRequestCountLabel.text = receivedCount.ToString();
		}

		/// <summary>
		/// Builds the search tab's cells from FriendSearch state. It returns the default list when
		/// no search has run or the result is null, and otherwise returns one adaptor per found
		/// user, each wired to OpenFriendRequestDialog.
		/// </summary>
		private IList<CellAdaptor<OtherUser>> UpdateSearchResult()
		{
			// 検索がされていない場合は検索処理
			var defaultAdaptors = CellAdaptor<OtherUser>.CreateAdaptorList(null, OpenFriendRequestDialog);

			// Before any search, Setup resets the form and the default list is returned, so the
			// tab shows only the input view.
			if (!searchTab.Searched)
			{
				searchTab.Setup();
				return defaultAdaptors;
			}

			// null(サーバーからnullが返ってきた)の場合
			if (searchTab.SearchResult == null)
			{
				// A null result means the search failed or the server sent nothing. The message
				// and the retry button are shown, and FriendSearch may then overwrite this text
				// with the server's error.
				messageText.gameObject.SetActive(true);
				messageText.text = LocaleDM.GetText("friend","ui_View_Friend_FriendDialogItem_23");
				reSearchButton.gameObject.SetActive(true);
				return defaultAdaptors;
			}

			// サーバーのリクエストを成功した場合はここを通る
			var adaptors = CellAdaptor<OtherUser>.CreateAdaptorList(searchTab.SearchResult, OpenFriendRequestDialog);

			// An empty but non-null result means no users matched, which gets a different message
			// from the null case.
			if (adaptors.Count == 0)
			{
				// 検索結果が空 人が0
				messageText.gameObject.SetActive(true);
				messageText.text = LocaleDM.GetText("friend","ui_View_Friend_FriendDialogItem_24");
				reSearchButton.gameObject.SetActive(true);
				return adaptors;
			}

			// 人が存在する場合のパラメータ更新
			// タブごとのパラメータを追加
			for (int i = 0; i < adaptors.Count; i++)
			{
				// ユニークボタンのテキスト登録
				adaptors[i].AddParameter(FriendItem.UniqueButtonTextKey, LocaleDM.GetText("friend","ui_View_Friend_FriendDialogItem_19"));
			}
			// Each returned adaptor already has its click handler; UpdateScrollItem then adds the
			// sprite parameter.
			return adaptors;
		}
	}
}
