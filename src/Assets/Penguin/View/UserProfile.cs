/*
 * Shows the profile part of a user's detail view and handles its buttons. Setup stores the
 * UserDetail and switches between the own-profile container, with an editable message and birthday
 * setting, and the other-user container, with a read-only message. It then fills the ID, last
 * login, friend-request visibility and idol usage ranks. OnAwake wires the copy, birthday and
 * friend-request buttons, and their handlers read the stored detail, so Setup must run before any
 * of them is clicked.
 */
using UnityEngine;
using UnityEngine.UI;
using Jackpot;
using Penguin.DM;
using Penguin.Extends;
using Penguin.Loader;
using Penguin.View.Common.Dialog;
using Jigbox.Components;
using Jigbox.Delegatable;

namespace Penguin.View
{
    public class UserProfile : ViewBase
    {
        [SerializeField]
        GameObject mineContainer;
        [SerializeField]
        GameObject otherContainer;

        [SerializeField]
        LocalizedText userId;
        [SerializeField]
        SimpleButton userIdCopyButton;
        [SerializeField]
        LocalizedText birthDay;
        [SerializeField]
        SimpleButton birthDaySettingButton;

        [SerializeField]
        InputField messageInputField;
        [SerializeField]
        Text otherMessage;

        [SerializeField]
        LocalizedText lastLogin;

        [SerializeField]
        SimpleButton friendRequestButton;

        [SerializeField]
        UseIdolRank[] useIdolRankList;

        UserDetailDM.UserDetail detail;

        /// <summary>
        /// ユーザ情報を表示する領域を生成する
        /// </summary>
        /// <param name="detail"></param>
        public void Setup(UserDetailDM.UserDetail detail)
        {
            this.detail = detail;

            mineContainer.SetActive(detail.IsMine);
            userId.text = detail.UserId.ToString();
            if (detail.IsMine)
            {
                // For the own profile, the birthday comes from UserDetailDM.GetBirthday rather
                // than from detail. The setting button is shown exactly when CanBirthDaySetting is
                // false.
                var inputStatus = UserDetailDM.GetBirthday();
                birthDay.text = inputStatus.Birthday;
                birthDaySettingButton.gameObject.SetActive(!inputStatus.CanBirthDaySetting);
                messageInputField.text = detail.Message;
            }
            else
            {
                // Another user's birthday is blanked and its setting button hidden, so nothing
                // from an earlier own-profile Setup stays visible.
                birthDay.text = string.Empty;
                birthDaySettingButton.gameObject.SetActive(false);
                otherMessage.text = detail.Message;
            }

            otherContainer.SetActive(!detail.IsMine);

            friendRequestButton.gameObject.SetActive(detail.CanFriendRequest);
            lastLogin.text = detail.LastLogin;

            // Rankings beyond the number of slots are ignored. Slots beyond the ranking count keep
            // whatever they last showed.
            for (int i = 0; i < detail.LiveUseIdolRankingList.Count; i++)
            {
                if (useIdolRankList.Length > i)
                {
                    useIdolRankList[i].Setup(detail.LiveUseIdolRankingList[i]);
                }
            }
        }

        protected override void OnAwake()
        {
            userIdCopyButton.AddEvent(InputEventType.OnClick, CopyUserId);
            birthDaySettingButton.AddEvent(InputEventType.OnClick, OpenBirthDayInputDialog);
            friendRequestButton.AddEvent(InputEventType.OnClick, OpenFriendRequestDialog);
        }

        /// <summary>
        /// クリップボードにユーザIDをコピーする
        /// </summary>
        void CopyUserId()
        {
            // The numeric ID is copied as text, then a message dialog confirms the copy.
            ScreenUtility.CopyClipboard(detail.UserId.ToString());
            MessageDialog.Open(FriendDM.UserIdCopyTitle, FriendDM.UserIdCopyMessage);
        }

        void OpenBirthDayInputDialog()
        {
            var parameter = BirthDayInputDialogItem.CreateParameter(BirthDayInputCallback);
            Penguin.View.Common.Dialog.CommonDialog.Open(AssetPath.BirthDayInputDialogItemPath, parameter);
        }

        void BirthDayInputCallback()
        {
            // Repeats the own-profile birthday refresh from Setup once the input dialog reports
            // back.
            var inputStatus = UserDetailDM.GetBirthday();
            birthDay.text = inputStatus.Birthday;
            birthDaySettingButton.gameObject.SetActive(!inputStatus.CanBirthDaySetting);
        }

        /// <summary>
        /// フレンドリクエストダイアログを開く
        /// </summary>
        void OpenFriendRequestDialog()
        {
            OpenConfirmationDialog();
        }

        void OpenConfirmationDialog()
        {
            // YesNoDialogAttribute gives a two-button confirmation, and
            // OnConfirmationDialogCallback handles the answer.
            MessageDialog.Open(FriendDM.FriendDialogTitle, FriendDM.FriendRequestConfirmationDialogMessage, Penguin.View.Common.Dialog.CommonDialog.YesNoDialogAttribute, OnConfirmationDialogCallback);
        }

        void OnConfirmationDialogCallback(Common.Dialog.CommonDialog.ButtonType button, IMemory parameter)
        {
            // Only Yes sends the request. Any other button closes the confirmation with no further
            // effect.
            if (button == Common.Dialog.CommonDialog.ButtonType.Yes)
            {
                FriendDM.FriendRequest
                    (
                        detail.UserId,
                        (forNotify, recommend, search) =>
                        {
                            MessageDialog.Open(FriendDM.FriendDialogTitle, FriendDM.FriendRequestDialogMessage);
                        },
                        (message) =>
                        {
                            // On failure, the message that FriendRequest passes back is shown as
                            // the dialog body.
                            MessageDialog.Open(FriendDM.FriendDialogTitle, message);
                        }
                    );

                // The button becomes unclickable right after the request is issued, before either
                // callback runs. Setup only toggles the button's visibility, so it does not make
                // it clickable again.
                friendRequestButton.Clickable = false;
            }
        }
    }
}
