/*
 * Home sub-menu with present, notice, friend and mission buttons, each with a count badge. OnAwake
 * takes each badge as the parent object of its count text, hides all four and wires the buttons.
 * Three buttons open dialogs whose close callback invokes the refresh action given to Setup, and
 * the mission button loads the mission sub-scene. Setup stores that action and reads the unread
 * mission count itself, while UpdateCount sets the other three counts from values its caller
 * passes in.
 */
using Jigbox.Delegatable;
using Penguin.Extends;
using Penguin.View.Common;
using Penguin.View.Common.Dialog;
using Penguin.View.Common.Item;
using System;
using UnityEngine;

namespace Penguin.View.Home
{
    public class SubMenu : ViewBase
    {
        [SerializeField]
        private SimpleButton presentButton;
        [SerializeField]
        private SimpleButton noticeButton;
        [SerializeField]
        private SimpleButton friendButton;
        [SerializeField]
        private SimpleButton missionButton;
        [SerializeField]
        private LocalizedText presentCount;
        [SerializeField]
        private LocalizedText unreadCount;
        [SerializeField]
        private LocalizedText friendApprovalCount;
        [SerializeField]
        private LocalizedText missionUnreadCount;
        /// <summary>
        /// Each badge is the parent of its count label, so hiding the badge also hides the number.
        /// </summary>
        GameObject presentBadge;
        GameObject noticeBadge;
        GameObject friendBadge;
        GameObject missionBadge;

        /// <summary>
        /// Stored by Setup and invoked through NullSafeInvoke whenever one of the three dialogs
        /// calls back.
        /// </summary>
        Action onRefreshBadge;

        public void Setup(Action onRefreshBadge)
        {
            this.onRefreshBadge = onRefreshBadge;
            // The mission badge is only refreshed here; UpdateCount does not touch it.
            SetMissionUnreadCount();
        }

        public void UpdateCount(int presentCount, int noticeCount, int friendApprovalCount)
        {
            SetPresentCount(presentCount);
            SetNoticeUnreadCount(noticeCount);
            SetFriendApprovalCount(friendApprovalCount);
        }

        protected override void OnAwake()
        {
            presentBadge = presentCount.transform.parent.gameObject;
            noticeBadge = unreadCount.transform.parent.gameObject;
            friendBadge = friendApprovalCount.transform.parent.gameObject;
            missionBadge = missionUnreadCount.transform.parent.gameObject;

            presentButton.AddEvent(Jigbox.Components.InputEventType.OnClick, this.OpenPresentDialog);
            noticeButton.AddEvent(Jigbox.Components.InputEventType.OnClick, this.OpenNoticeDialog);
            friendButton.AddEvent(Jigbox.Components.InputEventType.OnClick, this.OpenFriendDialog);
            missionButton.AddEvent(Jigbox.Components.InputEventType.OnClick, this.LoadMission);

            // 初期化
            presentBadge.SetActive(false);
            noticeBadge.SetActive(false);
            friendBadge.SetActive(false);
            missionBadge.SetActive(false);
        }

        private void OpenPresentDialog()
        {
            // The callback ignores the button type and memory, so the refresh runs the same way
            // however the dialog closes.
            CommonDialog.Open(AssetPath.PresentBoxDialogItemPath, delegate (CommonDialog.ButtonType b, Jackpot.IMemory p)
            {
                onRefreshBadge.NullSafeInvoke();
            });
        }

        private void OpenNoticeDialog()
        {
            CommonDialog.Open(AssetPath.NoticeDialogItemPath, delegate (CommonDialog.ButtonType b, Jackpot.IMemory p)
            {
                onRefreshBadge.NullSafeInvoke();
            });
        }

        private void OpenFriendDialog()
        {
            CommonDialog.Open(AssetPath.FriendDialogItemPath, delegate (CommonDialog.ButtonType b, Jackpot.IMemory p)
            {
                onRefreshBadge.NullSafeInvoke();
            });
        }

        private void LoadMission()
        {
            // Uses the current entry point from ViewUtility, because this view stores no bound
            // entry point.
            Penguin.View.Common.ViewUtility.GetCurrentEntryPoint().LoadSubScene(new SubScene(SubSceneInfo.Mission));
        }

        private void SetPresentCount(int count)
        {
            // The badge shows only for a positive count; at 0 the old text stays in the hidden
            // badge. For example, a count of 3 shows the badge with "3".
            presentBadge.SetActive(count > 0);

            if (count == 0)
            {
                return;
            }

            presentCount.text = count.ToString(); ;
        }

        private void SetNoticeUnreadCount(int count)
        {
            noticeBadge.SetActive(count > 0);

            if (count == 0)
            {
                return;
            }

            unreadCount.text = count.ToString();
        }

        private void SetFriendApprovalCount(int count)
        {
            friendBadge.SetActive(count > 0);

            if (count == 0)
            {
                return;
            }

            friendApprovalCount.text = count.ToString();
        }

        /// <summary>
        /// ミッションの新着数を取得してセットする
        /// </summary>
        private void SetMissionUnreadCount()
        {
            // Same show-or-hide rule as the other counts, but the value comes from MissionDM
            // instead of a caller.
            int newMissionCount = Penguin.DM.MissionDM.GetUnreadMissionCount();
            missionBadge.SetActive(newMissionCount > 0);

            if (newMissionCount == 0)
            {
                return;
            }

            missionUnreadCount.text = newMissionCount.ToString();
        }
    }
}
