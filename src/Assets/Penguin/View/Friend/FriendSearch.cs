/*
 * Runs the search panel of the friend dialog: it shows the player's own name and id, validates
 * input, and sends id or name searches through FriendDM. A success or a failure hides the form,
 * records SearchResult and Searched, and calls ViewUpdater, which FriendDialogItem sets so it can
 * rebuild its search tab from that state. Setup puts the panel back to the blank form and clears
 * both values. Searched stays false until a search returns, which tells FriendDialogItem whether
 * to show the form or the results.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Penguin.Extends;
using Penguin.DM;
using SelmeVel.Structure;
using Jigbox.Components;
using System.Collections.Generic;
using Penguin.View.Common.Dialog;
using Penguin.View.Common;
using Penguin.View.Common.Scroll;

namespace Penguin.View.Friend
{
	/// <summary>
	/// フレンドダイアログのユーザー検索を行うスコープ
	/// </summary>
	public class FriendSearch : ViewBase
	{
		/// <summary>
		/// 自身が属しているフレンドダイアログアイテム
		/// </summary>
		/// <remarks>エラー時にメッセージの変更をするために受け取る</remarks>
		[SerializeField]
		private FriendDialogItem friendDialogItem;

		/// <summary>
		/// 検索画面
		/// </summary>
		[SerializeField]
		private GameObject searchView;

		/// <summary>
		/// 検索時のユーザー名
		/// 編集不可
		/// </summary>
		[SerializeField]
		private LocalizedText userNameLabel;

		/// <summary>
		/// 検索時のユーザーID
		/// 編集不可
		/// </summary>
		[SerializeField]
		private LocalizedText userIdLabel;

		/// <summary>
		/// 検索時に使用するユーザーID入力欄
		/// </summary>
		[SerializeField]
		private InputField userIdInputField;

		/// <summary>
		/// 検索時に使用するユーザー名入力欄
		/// </summary>
		[SerializeField]
		private InputField userNameInputField;

		/// <summary>
		/// ユーザーIDコピーボタン
		/// </summary>
		[SerializeField]
		private SimpleButton userIdCopyButton;

		/// <summary>
		/// ユーザーIDの検索
		/// </summary>
		[SerializeField]
		private SimpleButton searchByUserIdButton;

		/// <summary>
		/// ユーザー名の検索
		/// </summary>
		[SerializeField]
		private SimpleButton searchByUserNameButton;

		/// <summary>
		/// 検索結果
		/// </summary>
		public IList<OtherUser> SearchResult { get; private set; }

		/// <summary>
		/// 検索したかどうか
		/// タブを開き直した時に検索結果を削除するため
		/// </summary>
		public bool Searched { get; private set; }

		/// <summary>
		/// ビューの表示をするときのハンドラ
		/// 自身のスコープからイベントの実行ができないので
		/// FriendDialogItemから設定されたハンドラを自身から取得して呼び出す処理
		/// </summary>
		public Action ViewUpdater { get; set; }

		/// <summary>
		/// セットアップを行う
		/// ビューの初期化
		/// </summary>
		/// <remarks>タブが呼び出し直された時に呼ばれる</remarks>
		public void Setup()
		{
			// Fills the read-only labels with the player's own name and id; OnClickCopyUserId
			// copies the id shown here.
			var myInfo = FriendDM.GetMyInfo();
			userNameLabel.text = myInfo.Name;
			userIdLabel.text = myInfo.Id;
			// Clearing the result and flag makes UpdateSearchResult treat the tab as not yet
			// searched.
			searchView.SetActive(true);
			SearchResult = null;
			Searched = false;

			// 入力制限はDM層に記述する

			// 入力欄のバリデーションの登録
			userIdInputField.onValidateInput += FriendDM.ValidateUserId;
			// The validators sit in FriendDM and run on each typed character through
			// InputField.onValidateInput.
			userNameInputField.onValidateInput += FriendDM.ValidateUserName;

			// ユーザーID入力欄の入力を整数のみに変更する入力タイプの登録
			userIdInputField.contentType = InputField.ContentType.IntegerNumber;
		}

		protected override void OnAwake()
		{
			userIdCopyButton.AddEvent(InputEventType.OnClick, OnClickCopyUserId);
			searchByUserIdButton.AddEvent(InputEventType.OnClick, OnClickSearchByUserIdButton);
			searchByUserNameButton.AddEvent(InputEventType.OnClick, OnClickSearchByUserNameButton);
			// Setup runs once on awake so the form is filled before the tab is first shown.
			Setup();
		}

		/// <summary>
		/// ユーザーIDをコピーするボタンのクリック
		/// </summary>
		private void OnClickCopyUserId()
		{
			// Copies the id label, which Setup filled from the player's own info.
			ScreenUtility.CopyClipboard(userIdLabel.text);

			MessageDialog.Open(
				FriendDM.UserIdCopyTitle,
				FriendDM.UserIdCopyMessage);
		}

		/// <summary>
		/// ユーザーID検索ボタンのクリック
		/// </summary>
		private void OnClickSearchByUserIdButton()
		{
			// Clears any earlier error text before the new request.
			friendDialogItem.SetNoMatchUserSearchText(string.Empty);
			FriendDM.SearchOtherUserListByUserId(
				userIdInputField.text,
				SearchCallback,
				OpenSearchErrorDialog);
		}

		/// <summary>
		/// ユーザー名検索ボタンのクリック
		/// </summary>
		private void OnClickSearchByUserNameButton()
		{
			friendDialogItem.SetNoMatchUserSearchText(string.Empty);
			FriendDM.SearchOtherUserListByUserName(
				userNameInputField.text,
				SearchCallback,
				OpenSearchErrorDialog);
		}

		/// <summary>
		/// 再検索ボタンのクリック
		/// </summary>
		private void OnClickResearchButton()
		{
			Setup();
		}

		/// <summary>
		/// 検索成功時のレスポンス
		/// </summary>
		/// <param name="otherUserList">検索結果</param>
		private void SearchCallback(IList<OtherUser> otherUserList)
		{
			// 検索ビューを非表示に
			searchView.SetActive(false);
			// Searched must be true before ViewUpdater runs, or UpdateSearchResult shows the blank
			// form instead of these results.
			SearchResult = otherUserList;
			Searched = true;
			ViewUpdater();
		}

		/// <summary>
		/// 検索失敗時の処理
		/// </summary>
		/// <param name="errorMessage">サーバーから受け取ったエラーメッセージ</param>
		private void OpenSearchErrorDialog(string errorMessage)
		{
			// 検索画面を消す
			searchView.SetActive(false);
			// A null result with Searched set sends UpdateSearchResult down its null branch, which
			// shows the retry button.
			SearchResult = null;
			Searched = true;
			ViewUpdater();
			// This must follow ViewUpdater. That refresh writes its own null-result message, and
			// this line then replaces it with the server's error.
			friendDialogItem.SetNoMatchUserSearchText(errorMessage);
		}
	}
}
