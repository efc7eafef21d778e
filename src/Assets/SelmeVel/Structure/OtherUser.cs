using Penguin.DM.Dbapi;

namespace SelmeVel.Structure
{
    /// <summary>
    /// 他のユーザーの情報が入っているオブジェクト。
    /// </summary>
    public partial class OtherUser : IDeserializable, Penguin.DM.IUserBasic
    {
        public OtherUser() { }

        /// <summary>
        /// ユーザーID
        /// </summary>
        public int UserId { get; set; }

        /// <summary>
        /// 名前
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// レベル
        /// </summary>
        public int Level { get; set; }

        /// <summary>
        /// リーダーカードのアイドル好感度レベル
        /// </summary>
        public int MainDeckLeaderCardIdolLoveLevel { get; set; }

        /// <summary>
        /// リーダーのカードID
        /// </summary>
        public int MainDeckLeaderCardId { get; set; }

        /// <summary>
        /// リーダーのカードレベル
        /// </summary>
        public int MainDeckLeaderCardLevel { get; set; }

        /// <summary>
        /// リーダーのカードイメージステップ
        /// </summary>
        public CardImageStep MainDeckLeaderCardImageStep { get; set; }
        /// <summary>
        /// リーダーのカードグレード
        /// </summary>
        public int MainDeckLeaderCardGrade { get; set; }

        /// <summary>
        /// ユーザーの最終プレイ日時
        /// </summary>
        public long LastPlayedAt { get; set; }

        /// <summary>
        /// フレンドかどうか
        /// </summary>
        public bool IsFriend { get; set; }

        /// <summary>
        /// フレンド申請中かどうか
        /// </summary>
        public bool IsFriendApplication { get; set; }

        /// <summary>
        /// 承認待ちかどうか
        /// </summary>
        public bool IsApprovalPending { get; set; }
    }
}
