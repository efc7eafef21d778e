/*
 * Draws one user row in the friend dialog's scroll list. It builds a UserBasic view on awake, and
 * the scroll list rebinds it to an adaptor. It then reads the adaptor's value object and its text
 * and sprite parameters when the cell updates.
 */
using Jigbox.Delegatable;
using Penguin.DM;
using SelmeVel.Structure;
using Penguin.View.Common;
using Penguin.View.Common.Dialog;
using Penguin.View.Common.Scroll;
using Penguin.View.Common.UserBasic;
using Penguin.Loader;
using UnityEngine;

namespace Penguin.View.Friend
{
	/// <summary>
	/// フレンドダイアログのセル
	/// </summary>
	public class FriendItem : ViewBase, ICell
	{
		/// <summary>
		/// FriendDialogItem stores values under these keys in each adaptor, and OnUpdateCell reads
		/// them back.
		/// </summary>
		public static readonly string UniqueButtonTextKey = "UniqueButtonText";
		public static readonly string UniqueButtonSpriteTypeKey = "UniqueButtonSpriteType";

		private Penguin.View.Common.UserBasic.UserBasic userBasic;

		/// <summary>
		/// ユーザーデータ
		/// </summary>
		private Penguin.View.Common.Scroll.CellAdaptor<OtherUser> adaptor;

		/// <summary>
		/// セルに割り当てるアダプターを設定する
		/// </summary>
		/// <param name="adaptor">Adaptor.</param>
		public void RebindAdaptor(Penguin.View.Common.Scroll.IAdaptor adaptor)
		{
			// 登録していたイベントの削除
			if (this.adaptor != null)
			{
				// Turns off events on the adaptor this recycled cell held before, so taps reach
				// only the adaptor bound now.
				this.adaptor.SetCellEventEnabled(false);
			}
			this.adaptor = adaptor as CellAdaptor<OtherUser>;

			// 新しいイベントの登録
			this.adaptor.SetCellEventEnabled(true);
		}

		/// <summary>
		/// セルの更新
		/// </summary>
		public void OnUpdateCell()
		{
			userBasic.Set(adaptor.ValueObject);
			userBasic.SetBaseLongPless(OnBaseLongPress);

			// Only search results can disable the button; users of every other type keep it
			// enabled.
			var enabled = true;
			var searchResultUser = adaptor.ValueObject as SearchResultUser;
			if (searchResultUser != null)
			{
				enabled = searchResultUser.EnableFriendRequest;
			}

			// パラメータからユニークボタンのスプライトタイプを取得して設定する
			var uniqueButtonSpriteType = adaptor.Param.Get<UserBasicUniqueButtonSprite.SpriteType>(UniqueButtonSpriteTypeKey);
			userBasic.SetUniqueButtonSprite(uniqueButtonSpriteType);
			userBasic.SetUniqueButtonClick(
				true,
				() => {
					// The adaptor is read when the tap happens, so a cell rebound after this
					// update calls its current adaptor.
					if (adaptor != null)
					{adaptor.InvokeClickEvent();}
				},
				adaptor.Param.Get<string>(UniqueButtonTextKey),
				enabled);
		}

		protected override void OnAwake()
		{
			// 生成
			var userBasicPrefab = AssetLoader.Load<GameObject>(AssetPath.UserBasicPath);
			var userBasicObject = Instantiate(userBasicPrefab);
			userBasic = userBasicObject.GetComponent<Penguin.View.Common.UserBasic.UserBasic>();
			// Passing false keeps the prefab's local layout instead of its world position under
			// the cell.
			userBasic.transform.SetParent(this.transform, false);

			// ユーザーベーシックのサイズを上書き
			(userBasic.transform as RectTransform).sizeDelta = new Vector2(716f, 96f);
		}

		/// <summary>
		/// ベースの長押し
		/// </summary>
		private void OnBaseLongPress()
		{
			// Long-pressing opens the full-screen user detail for this row's user id.
			if (adaptor.ValueObject != null)
			{
				// パラメータを作成
				var parameter = UserDetailDialogItem.CreateParameter(
					adaptor.ValueObject.UserId);

				// ダイアログを開く
				FullScreenDialog.Open(AssetPath.UserDetailDialogItemPath, parameter);
			}
		}
	}
}
