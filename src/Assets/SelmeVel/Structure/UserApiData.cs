using System.Collections.Generic;
using Penguin.DM.Dbapi;

namespace SelmeVel.Structure
{
    /// <summary> プロフィール更新リクエスト </summary>
    public class SetProfileRequest : ISerializable
    {
        /// <summary> constructor </summary>
        /// <param name="name">ユーザー名</param>
        /// <param name="message">ユーザーメッセージ</param>
        public SetProfileRequest(string name, string message)
        {
            // Name and message are stored as given. Length, empty strings and null are not checked
            // here, and the private setters fix both values.
            Name = name;
            Message = message;
        }

        /// <summary> ユーザー名 </summary>
        public string Name { get; private set; }

        /// <summary> ユーザーメッセージ </summary>
        public string Message { get; private set; }
    }

    /// <summary> ユーザー警告確認リクエスト </summary>
    public class UpdateCautionRequest : ISerializable
    {
        /// <summary> constructor </summary>
        /// <param name="userId">ユーザーID</param>
        public UpdateCautionRequest(int userId)
        {
            // The setter is private, so the user ID is fixed at construction.
            UserId = userId;
        }

        /// <summary> ユーザーID </summary>
        public int UserId { get; private set; }
    }

    /// <summary> ユーザー回復可能例外エラーレスポンス </summary>
    public class UserRecoverableExceptionResponse : IDeserializable
    {
        /// <summary> エラーの文言 </summary>
        public string ErrorKey { get; set; }
    }

    /// <summary> 愛を贈るリクエスト </summary>
    public class SendLoveRequest : ISerializable
    {
        /// <summary> constructor </summary>
        public SendLoveRequest(int tapLoveHorizontalCount, int tapLoveVerticalCount)
        {
            // Horizontal and vertical taps are sent as two separate counts. Zero or negative
            // values are not rejected here.
            TapLoveHorizontalCount = tapLoveHorizontalCount;
            TapLoveVerticalCount = tapLoveVerticalCount;
        }

        /// <summary> 横方向タップ数 </summary>
        public int TapLoveHorizontalCount { get; set; }

        /// <summary> 縦方向タップ数 </summary>
        public int TapLoveVerticalCount { get; set; }
    }

    ///<summary> アプリレビュー依頼送信リクエスト </summary>
    public class SendAppReviewRequest : ISerializable
    {
        /// <summary> Constructor </summary>
        public SendAppReviewRequest(bool isReviewed, Platform platform)
        {
            // Both values have public setters and may still be changed before the request is
            // serialized.
            IsReviewed = isReviewed;
            Platform = platform;
        }

        /// <summary> アプリレビュー依頼に参加したか </summary>
        public bool IsReviewed { get; set; }

        /// <summary> プラットフォーム </summary>
        public Platform Platform { get; set; }
    }

    /// <summary> アプリレビュー依頼送信レスポンス </summary>
    public class SendAppReviewResponse : IDeserializable
    {
        /// <summary> ストアURL </summary>
        public string StoreURL { get; set; }
    }

    /// <summary> 誕生日情報設定リクエスト </summary>
    public class SetBirthdayRequest : ISerializable
    {
        /// <summary> Constructor </summary>
        public SetBirthdayRequest(int month, int day)
        {
            // Month and day are plain ints with no range check, so an impossible date such as
            // month 2, day 30 is passed on unchanged. No year is sent.
            Month = month;
            Day = day;
        }

        /// <summary> 月 </summary>
        public int Month { get; set; }

        /// <summary> 日 </summary>
        public int Day { get; set; }
    }

    /// <summary> ソーシャル 他ユーザー詳細リクエスト </summary>
    public class UserDetailRequest : ISerializable
    {
        /// <summary> コンストラクタ </summary>
        /// <param name="userId">ユーザーID</param>
        public UserDetailRequest(int userId)
        {
            // Unlike UpdateCautionRequest, UserId here has a public setter and can be reassigned
            // after construction.
            UserId = userId;
        }

        /// <summary> ユーザーID </summary>
        public int UserId { get; set; }
    }

    /// <summary> ソーシャル 他ユーザー詳細レスポンス </summary>
    public class UserDetailResponse : IDeserializable
    {
        /// <summary> ユーザーID </summary>
        public int UserId { get; set; }

        /// <summary> ユーザー名 </summary>
        public string Name { get; set; }

        /// <summary> ユーザーメッセージ </summary>
        public string Message { get; set; }

        /// <summary> 最終ログイン時間(Unix Time) </summary>
        public long LastLoginAt { get; set; }

        /// <summary> リーダーカードID </summary>
        public int LeaderCardId { get; set; }

        /// <summary> リーダーカードのイメージステップ </summary>
        public CardImageStep LeaderCardImageStep { get; set; }

        /// <summary> ユーザーレベル </summary>
        public int Level { get; set; }

        /// <summary> フレンド申請可能かどうか </summary>
        public bool CanFriendRequest { get; set; }

        /// <summary> ライブ挑戦回数 </summary>
        public int LiveTotalCount { get; set; }

        /// <summary> 相談に乗ってほしいアイドルId  </summary>
        public int? FavoriteIdolId { get; set; }

        /// <summary> 絆情報リスト </summary>
        public List<UserIdolFriendshipLite> UserFriendshipList { get; set; }

        /// <summary> 所持アイドルリスト </summary>
        public List<UserIdolLite> UserIdolList { get; set; }

        /// <summary> ライブ難易度ごとの達成回数情報リスト </summary>
        public List<UserLiveDifficultySummaryLite> UserDifficultySummaryList { get; set; }

        /// <summary> ライブIDごとのプレイ回数情報リスト </summary>
        public List<UserLiveClearCountLite> UserLiveClearCountList { get; set; }
    }

    /// <summary> アイドル絆情報Lite </summary>
    public class UserIdolFriendshipLite : IDeserializable
    {
        /// <summary> アイドル絆ID </summary>
        public int IdolFriendshipId { get; set; }

        /// <summary> 親密度 </summary>
        public int Friendship { get; set; }
    }

    /// <summary> アイドル情報(絆情報有り,親密度情報なし) </summary>
    public class UserIdolLite : IDeserializable
    {
        /// <summary> アイドルID </summary>
        public int IdolId { get; set; }

        /// <summary> 絆レベル </summary>
        public int LoveLevel { get; set; }

        /// <summary> ライブへの参加回数 </summary>
        public int LiveParticipationCount { get; set; }
    }

    /// <summary> ライブ数情報Lite </summary>
    public class UserLiveDifficultySummaryLite : IDeserializable
    {
        /// <summary> ライブ難易度 </summary>
        public LiveDifficulty LiveDifficulty { get; set; }

        /// <summary> 難易度ごとの累計フルパーフェクト回数 </summary>
        public int FullPerfectCount { get; set; }

        /// <summary> 難易度ごとの累計フルコンボ回数 </summary>
        public int FullComboCount { get; set; }

        /// <summary> 難易度ごとの累計クリア回数 </summary>
        public int ClearKindsCount { get; set; }
    }

    /// <summary> ライブ数情報Lite </summary>
    public class UserLiveClearCountLite : IDeserializable
    {
        /// <summary> ライブID </summary>
        public int LiveInfoId { get; set; }

        /// <summary> ライブの累計プレイ回数 </summary>
        public int ClearCount { get; set; }
    }

    /// <summary> ユーザーモデルレスポンス </summary>
    public class UserModelResponse : IDeserializable
    {
        /// <summary> ユーザーモデル </summary>
        public UserModel UserModel { get; set; }
    }

}
