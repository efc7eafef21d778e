using SelmeVel.Structure;

namespace Penguin.DM
{
    /// <summary>
    /// フレンド検索で見つかったユーザー. まだ申請できる相手かどうかを持つ.
    /// </summary>
    public class SearchResultUser : OtherUser
    {
        public SearchResultUser(OtherUser user)
        {
            UserId = user.UserId;
            Name = user.Name;
            Level = user.Level;
            MainDeckLeaderCardIdolLoveLevel = user.MainDeckLeaderCardIdolLoveLevel;
            MainDeckLeaderCardId = user.MainDeckLeaderCardId;
            MainDeckLeaderCardLevel = user.MainDeckLeaderCardLevel;
            MainDeckLeaderCardImageStep = user.MainDeckLeaderCardImageStep;
            MainDeckLeaderCardGrade = user.MainDeckLeaderCardGrade;
            LastPlayedAt = user.LastPlayedAt;
            IsFriend = user.IsFriend;
            IsFriendApplication = user.IsFriendApplication;
            IsApprovalPending = user.IsApprovalPending;
            EnableFriendRequest = !(user.IsFriend || user.IsFriendApplication || user.IsApprovalPending);
        }

        /// <summary>
        /// フレンド申請できるかどうか
        /// </summary>
        public bool EnableFriendRequest { get; set; }
    }
}
