/*
 * Wraps Twitter account linking for the user. It reports link status and count, links or unlinks
 * through server requests, and decides how a Twitter login combines with the local account.
 * ChangeUser calls one of three callbacks, depending on whether a user already exists on the
 * device and whether its ID matches the Twitter user's. The two selection callbacks receive
 * Twitter.Migrate as the action to continue with.
 */
using System;
using SelmeVel.SVAPI;
using SelmeVel;
using SelmeVel.Structure;

namespace Penguin.DM
{
	public static class TwitterDM
	{
		/// <summary>
		/// This nested State hides SelmeVel.State inside the class, which is why the members below
		/// write SelmeVel.State.Inst in full.
		/// </summary>
		public enum State
		{
			Linked,
			NotLinked,
			NotConnected,
			ApiError
		}

		public static bool IsLinked
		{
			get { return SelmeVel.State.Inst.LinkedInfo.IsTwitterLinked; }
		}

		public static int LinkCount
		{
			get { return SelmeVel.State.Inst.UserModel.UserStatus.TwitterLinkCount; }
		}

		public static void GetState(Action<State> callback)
		{
			Twitter.GetState(callback);
		}

		public static void ChangeUser(Action onSameUser, Action<DataLinkUserData, DataLinkUserData, Action> onSelectUsers,
			Action<DataLinkUserData, Action> onSetUser)
		{
			if (UserKey.HasCreatedUser)
			{
				var userId = UserKey.GetID();
				// The null check stops two missing IDs from counting as the same user.
				if (userId == Twitter.TwitterUserData.UserId && userId != null)
				{
					// 同じアカウントでのログインなら何もしない
					onSameUser();
				}
				else
				{
					// DeviceID CreatedCustomUserIDが同じアカウントに
					// 作成済みかチェック
					Auth.Login(() =>
					{
						// データ引き継ぎモーダル表示
						onSelectUsers(SelmeVelDM.DataLinkDM.DeviceUserData, Twitter.TwitterUserData,
							() => Twitter.Migrate());
					});
				}
			}
			else
			{
				onSetUser(Twitter.TwitterUserData, () => Twitter.Migrate());
			}
		}

		public static void Link(Action callback, Action onTwitterFailure)
		{
			var req = new LinkTwitterRequest(Twitter.EncryptedTwitterId, Twitter.EncryptedTwitterAuth,
				Twitter.EncryptedTwitterSecret);
			new LinkTwitter().Send(req, (LinkTwitterResponse res) =>
			{
				// UserModelに変更がないか確認する
				SelmeVel.State.Inst.LinkedInfo.IsTwitterLinked = true;
				SelmeVelDM.UserModelDiffDM.UpdateUserModel(res.UserModel);
				callback();
			}, (TwitterAPIErrorResponse _) =>
			{
				onTwitterFailure();
			});
		}

		public static void Unlink(Action callback)
		{
			new UnlinkTwitter().Send((UnlinkTwitterResponse res) =>
			{
				SelmeVel.State.Inst.LinkedInfo.IsTwitterLinked = false;
				callback();
			});
		}

		public static DataLinkUserData GetDeviceUserData()
		{
			return SelmeVelDM.DataLinkDM.DeviceUserData;
		}

		public static void Logout()
		{
			Twitter.Logout();
		}
	}
}
