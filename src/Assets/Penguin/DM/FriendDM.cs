using System;
using System.Collections.Generic;
using SelmeVel.SVAPI;
using SelmeVel.Structure;
using Penguin.DM.SelmeVelDM;

namespace Penguin.DM
{
    /// <summary>
    /// フレンド: 一覧・申請・承認・検索と、その画面の文言
    /// </summary>
    public static class FriendDM
    {
        public static string Title { get { return LocaleDM.GetText("friend", "ui_View_Friend_title"); } }
        public static string FriendDialogTitle { get { return LocaleDM.GetText("friend", "ui_View_Friend_dialog_title"); } }
        public static string FriendRequestConfirmationDialogMessage { get { return LocaleDM.GetText("friend", "ui_View_Friend_request_confirmation"); } }
        public static string FriendRequestDialogMessage { get { return LocaleDM.GetText("friend", "ui_View_Friend_request_done"); } }
        public static string FriendRequestFriendMaxErrorDialogMessage { get { return LocaleDM.GetText("friend", "ui_View_Friend_request_friend_max"); } }
        public static string ApprovalDialogConfirmationMessage { get { return LocaleDM.GetText("friend", "ui_View_Friend_approval_confirmation"); } }
        public static string ApprovalDialogMessage { get { return LocaleDM.GetText("friend", "ui_View_Friend_approval_done"); } }
        public static string CancelRequestDialogConfirmationMessage { get { return LocaleDM.GetText("friend", "ui_View_Friend_cancel_confirmation"); } }
        public static string CancelRequestDialogMessage { get { return LocaleDM.GetText("friend", "ui_View_Friend_cancel_done"); } }
        public static string RejectRequestDialogConfirmationMessage { get { return LocaleDM.GetText("friend", "ui_View_Friend_reject_confirmation"); } }
        public static string RejectRequestDialogMessage { get { return LocaleDM.GetText("friend", "ui_View_Friend_reject_done"); } }
        public static string RefuseAllDialogConfirmationMessage { get { return LocaleDM.GetText("friend", "ui_View_Friend_refuse_all_confirmation"); } }
        public static string UserIdCopyTitle { get { return LocaleDM.GetText("friend", "ui_View_Friend_user_id_copy_title"); } }
        public static string UserIdCopyMessage { get { return LocaleDM.GetText("friend", "ui_View_Friend_user_id_copy_message"); } }

        /// <summary>
        /// 自分の名前と ID (検索画面の見出し)
        /// </summary>
        public class MyInfo
        {
            public MyInfo(string name, string id)
            {
                Name = name;
                Id = id;
            }

            public string Name { get; private set; }
            public string Id { get; private set; }
        }

        public static MyInfo GetMyInfo()
        {
            return new MyInfo(UserDM.Name, UserDM.UserId.ToString("000000000"));
        }

        /// <summary>
        /// ID 入力欄: 数字のみ
        /// </summary>
        public static char ValidateUserId(string text, int charIndex, char addedChar)
        {
            return char.IsDigit(addedChar) && text.Length < 9 ? addedChar : '\0';
        }

        /// <summary>
        /// 名前入力欄: 制御文字は入れない
        /// </summary>
        public static char ValidateUserName(string text, int charIndex, char addedChar)
        {
            return char.IsControl(addedChar) ? '\0' : addedChar;
        }

        public static void FetchFriendList(Action<IList<OtherUser>, IList<OtherUser>, IList<OtherUser>> callback)
        {
            new FetchFriendList().Send(res => OnFriendList(res, callback));
        }

        public static void FriendRequest(int userId, Action<IList<OtherUser>, IList<OtherUser>, IList<OtherUser>> callback, Action<string> onError = null)
        {
            new ApplyFriend().Send(new ApplyFriendRequest(userId), res => OnFriendList(res, callback), err => OnError(err, onError));
        }

        public static void ApprovalRequest(int userId, Action<IList<OtherUser>, IList<OtherUser>, IList<OtherUser>> callback, Action<string> onError = null)
        {
            new ApproveFriend().Send(new ApproveFriendRequest(userId), res => OnFriendList(res, callback), err => OnError(err, onError));
        }

        public static void CancelRequest(int userId, Action<IList<OtherUser>, IList<OtherUser>, IList<OtherUser>> callback, Action<string> onError = null)
        {
            new CancelFriendApplies().Send(new CancelFriendApplyRequest(userId), res => OnFriendList(res, callback), err => OnError(err, onError));
        }

        public static void RemoveFriend(int userId, Action<IList<OtherUser>, IList<OtherUser>, IList<OtherUser>> callback, Action<string> onError = null)
        {
            new SelmeVel.SVAPI.RemoveFriend().Send(new RemoveFriendRequest(userId), res => OnFriendList(res, callback), err => OnError(err, onError));
        }

        public static void RefuseAllRequest(Action<IList<OtherUser>, IList<OtherUser>, IList<OtherUser>> callback)
        {
            new RefuseAllFriendApprovals().Send(res => OnFriendList(res, callback));
        }

        public static void SearchOtherUserListByUserId(string userId, Action<IList<OtherUser>> callback, Action<string> onError)
        {
            if (!UserDM.IsValidUserId(userId))
            {
                OnError(null, onError);
                return;
            }
            new SearchFriendUserId().Send(new UserSearchUserIdRequest(int.Parse(userId)), res => callback(ToSearchResult(res.UserSearchList)), err => OnError(err, onError));
        }

        public static void SearchOtherUserListByUserName(string userName, Action<IList<OtherUser>> callback, Action<string> onError)
        {
            new SearchFriendName().Send(new UserSearchNameRequest(userName), res => callback(ToSearchResult(res.UserSearchList)), err => OnError(err, onError));
        }

        private static IList<OtherUser> ToSearchResult(IList<OtherUser> users)
        {
            var result = new List<OtherUser>();
            if (users != null)
            {
                foreach (var user in users)
                {
                    result.Add(new SearchResultUser(user));
                }
            }

            return result;
        }

        private static void OnFriendList(FriendListResponse res, Action<IList<OtherUser>, IList<OtherUser>, IList<OtherUser>> callback)
        {
            if (callback != null)
            {
                callback(res.FriendList, res.FriendApprovalPendingList, res.FriendApplicationList);
            }
        }

        private static void OnError(FriendRecoverableExceptionResponse err, Action<string> onError)
        {
            if (onError != null)
            {
                onError(LocaleDM.GetText("friend", err == null || string.IsNullOrEmpty(err.ErrorKey) ? "ui_View_Friend_error" : err.ErrorKey));
            }
        }
    }
}
