/*
 * Manages the link between the player's account and the platform game service. Link and
 * LinkOnStartUp send the encrypted platform token through different request types, and Unlink
 * sends a request without it. Each of them sets IsPlatformLinked on the shared
 * SelmeVel.State.Inst.LinkedInfo only inside its response handler, before calling back. ChangeUser
 * compares the device's user with the service's user and routes to one of three callbacks.
 */
using System;
using SelmeVel.SVAPI;

namespace Penguin.DM
{
	public static class PlatformGameServiceDM
	{
		public enum State
		{
			Linked,
			NotLinked,
			NotConnected
		}

		/// <summary>
		/// Reads the cached flag that the link and unlink handlers below write; it does not ask the
		/// server.
		/// </summary>
		public static bool IsLinked => SelmeVel.State.Inst.LinkedInfo.IsPlatformLinked;

		public static void GetState(Action<State> callback, Action<Action> showAccountLogin)
		{
			SelmeVel.PlatformGameService.GetState(callback, showAccountLogin);
		}

		/// <summary>
		///     プラットフォームゲームサービスの連携を行います
		/// </summary>
		/// <param name="callback"></param>
		public static void LinkOnStartUp(Action callback)
		{
			new LinkOnStartUpGameService().Send(
				new SelmeVel.Structure.LinkGameServiceRequest(SelmeVel.PlatformGameService.EncryptedPlatformToken),
				_ =>
				{
					var linkedInfo = SelmeVel.State.Inst.LinkedInfo;
					linkedInfo.IsPlatformLinked = true;
					callback();
				}
			);
		}

		/// <summary>
		///     プラットフォームゲームサービスの連携を行い、
		///     ユーザを切り替える必要がある場合は切り替えます
		/// </summary>
		/// <param name="onSameUser">プラットフォームゲームサービスの連携ユーザと概要デバイスが使用しているユーザが同じだったときに実行するコールバック</param>
		/// <param name="onSelectUsers">プラットフォームゲームサービスの連携ユーザと概要デバイスが使用しているユーザが違う場合に実行し、ユーザを選択します</param>
		/// <param name="onSetUser">概要デバイスにユーザがいないときに実行し、プラットフォームゲームサービスの連携ユーザをセットします</param>
		public static void ChangeUser(Action onSameUser, Action<DataLinkUserData, DataLinkUserData, Action> onSelectUsers, Action<DataLinkUserData, Action> onSetUser)
		{
			// If the device ID equals the service user ID, onSameUser runs. If the ID is missing
			// or different, the code logs in first and then hands both users' data and Migrate to
			// onSelectUsers. If the device has no user, onSetUser gets the service user and
			// Migrate.
			if (SelmeVel.UserKey.HasCreatedUser)
			{
				int? currentUserID = SelmeVel.UserKey.GetID();
				if(currentUserID != null && (long)currentUserID == SelmeVel.PlatformGameService.ServiceUserData.UserId)
				{
					//すでに連携ユーザが使われてたら何もしない
					onSameUser();
				}
				else
				{
					Auth.Login(
						() => onSelectUsers.Invoke(
								SelmeVelDM.DataLinkDM.DeviceUserData,
								SelmeVel.PlatformGameService.ServiceUserData,
								SelmeVel.PlatformGameService.Migrate));

					//すでに他のユーザが使われてたら切り替えるか選択する
				}
			}
			else
			{
				//概要デバイスにデータがなかったら実行する
				onSetUser(SelmeVel.PlatformGameService.ServiceUserData, SelmeVel.PlatformGameService.Migrate);
			}
		}

		public static void Link(Action callback)
		{
			new LinkGameService().Send(
				new SelmeVel.Structure.LinkGameServiceRequest(SelmeVel.PlatformGameService.EncryptedPlatformToken),
				_ =>
				{
					SelmeVel.State.Inst.LinkedInfo.IsPlatformLinked = true;
					callback();
				}
			);
		}

		public static void Unlink(Action callback)
		{
			new UnlinkGameService().Send(
				_ =>
				{
					SelmeVel.State.Inst.LinkedInfo.IsPlatformLinked = false;
					callback();
				}
			);
		}

		public static DataLinkUserData GetDeviceUserData()
		{
			return SelmeVelDM.DataLinkDM.DeviceUserData;
		}
	}
}
