/*
 * Tracks and changes the link between a RennoTo ID and this device's user data by forwarding to
 * RennotoId, Auth and the link and unlink API calls. Callers pass callbacks instead of awaiting
 * results: state queries report a State value, while ChangeUser and the link calls choose which
 * supplied action to run. The cached linked flag in SelmeVel.State.Inst is written only after a
 * successful link or unlink response, so IsLinked reflects the last confirmed server outcome.
 * Recovery and user switching log in first whenever a local user already exists.
 */
using System;
using Penguin.DM.SelmeVelDM;
using SelmeVel;

namespace Penguin.DM
{
    /**
     * RennoTo ID と端末データの紐づけに関するロジック
     */
    public static class RennotoIdDM
    {
        /**
         * RennoTo ID に対する端末の状態
         */
        public enum State
        {
            /// <summary>
            /// This is the outcome handed to the state callbacks: linked, not linked, no connection
            /// to the account, or an API failure.
            /// </summary>
            Linked, NotLinked, NotConnected, ApiError
        }

        public static bool IsLinked
        {
            // The type is fully qualified because the nested State enum hides SelmeVel.State
            // inside this class.
            get { return SelmeVel.State.Inst.LinkedInfo.IsRennotoIdLinked; }
        }

        public static int LinkCount
        {
            get { return SelmeVel.State.Inst.UserModel.UserStatus.RennotoIdLinkCount; }
        }

        /// <summary>
        /// The data-link flow goes straight to the after-login check without logging in here.
        /// </summary>
        public static void GetStateForDataLink(Action<State> callback, Action<Action> showAccountLogin)
        {
            RennotoId.GetStateAfterLogin(callback, showAccountLogin);
        }

        public static void GetStateForRecovery(Action<State> callback, Action<Action> showAccountLogin)
        {
            // Recovery may start before any local user exists. When one does exist, it logs in
            // first so the after-login check runs with a session.
            if (UserKey.HasCreatedUser)
            {
                Auth.Login(() =>
                {
                    RennotoId.GetStateAfterLogin(callback, showAccountLogin);
                });
            }
            else
            {
                RennotoId.GetStateBeforeLogin(callback, showAccountLogin);
            }
        }

        /**
         * ユーザーの切り替え処理
         * 既存のユーザーのKLab ID と復元機能で取得したKLab ID が同じだった場合は
         * なんの処理も行わず、そうでない場合は新しいユーザーに切り替える
         */
        public static void ChangeUser(
            Action onSameUser,
            Action<DataLinkUserData, DataLinkUserData, Action> onSelectUsers,
            Action<DataLinkUserData, Action> onSetUser)
        {
            if (UserKey.HasCreatedUser)
            {
                // If the device and the recovered RennoTo data share the same ID, there is nothing
                // to switch.
                if (UserKey.GetID() == RennotoId.RennotoIdUserData.UserId)
                {
                    onSameUser();
                }
                else
                {
                    Auth.Login(() =>
                    {
                        // For a different user, this logs in and then hands both user records plus
                        // RennotoId.Migrate to the caller, so the caller can offer a choice and
                        // then migrate.
                        onSelectUsers.Invoke(DataLinkDM.DeviceUserData, RennotoId.RennotoIdUserData, RennotoId.Migrate);
                    });
                }
            }
            else
            {
                // If there is no local user yet, only the recovered record is offered, with
                // Migrate as the action that adopts it.
                onSetUser.Invoke(RennotoId.RennotoIdUserData, RennotoId.Migrate);
            }
        }

        /**
         * RennoTo ID と端末の紐づけ
         */
        public static void Link(Action callback, Action onRennotoIdFailure)
        {
            new SelmeVel.SVAPI.LinkRennotoId().Send((res) =>
            {
                // The cached flag is set only on success, and the returned user model diff is
                // applied before the caller is notified.
                SelmeVel.State.Inst.LinkedInfo.IsRennotoIdLinked = true;
                UserModelDiffDM.UpdateUserModel(res.UserModel);
                callback();
            }, _ => { onRennotoIdFailure(); });
        }

        /**
         * RennoTo ID と端末の紐づけ解除
         */
        public static void Unlink(Action callback, Action onReLogin, Action onRennotoIdFailure)
        {
            // Unlink sends a request built with null, and on success the cached flag is cleared.
            new SelmeVel.SVAPI.UnlinkRennotoId().Send(new SelmeVel.Structure.UnlinkRennotoIdRequest(null), (res) =>
            {
                SelmeVel.State.Inst.LinkedInfo.IsRennotoIdLinked = false;
                callback();
            }, (res) =>
            {
                // A failure that needs login goes to onReLogin; any other failure goes to
                // onRennotoIdFailure.
                if (res.IsNeedLogin)
                {
                    onReLogin();
                }
                else
                {
                    onRennotoIdFailure();
                }
            });
        }

        public static void ReLoginUnlink(Action callback, Action onReloginCancel)
        {
            RennotoId.GetRennotoIdAccount(
                isNotConnected => {
                    // True means the account could not be reached, which routes to
                    // onReloginCancel; otherwise callback continues the flow.
                    if (isNotConnected)
                    {
                        onReloginCancel();
                    }
                    else
                    {
                        callback();
                    }
                }
            );
        }

        public static DataLinkUserData GetDeviceUserData()
        {
            return DataLinkDM.DeviceUserData;
        }
    }
}
