using Penguin.DM.Dbapi;

namespace SelmeVel.Structure
{
    public class LiveEventMarathonRankingUser: IDeserializable {
        /// <summary>
        /// Every MainDeckLeaderCard field describes the same leader card, identified by
        /// MainDeckLeaderCardId. Ranking and Point default to 0 and IsFriend to false when unset,
        /// so a missing value cannot be told from zero.
        /// </summary>
        public LiveEventMarathonRankingUser() { }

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
        /// フレンドかどうか
        /// </summary>
        public bool IsFriend { get; set; }

        /// <summary>
        /// ランキング
        /// </summary>
        public int Ranking { get; set; }

        /// <summary>
        /// ポイント
        /// </summary>
        public int Point { get; set; }
    }
}
