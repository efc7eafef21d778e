using System.Collections.Generic;
using Penguin.DM.Dbapi;

namespace SelmeVel.Structure
{
    /// <summary> ライブ終了(中断)リクエストのシリアライズ用データ </summary>
    public class StopLiveRequest : ISerializable
    {
        /// <summary> constructor </summary>
        /// <param name="liveStatus">ライブステータス</param>
        /// <param name="transactionId">ライブ終了データトランザクションID</param>
        public StopLiveRequest(LiveStatus liveStatus, int transactionId)
        {
            // LiveStatus keeps a public setter and may be changed after construction.
            // TransactionId is private and fixed here.
            LiveStatus = liveStatus;
            // This is the ID that StartLiveResponse.TransactionId describes as needed for sending
            // the end data of the live.
            TransactionId = transactionId;
        }

        /// <summary> ライブステータス </summary>
        public LiveStatus LiveStatus { get; set; }

        /// <summary> ライブ終了データトランザクションID </summary>
        public int TransactionId { get; private set; }
    }

    /// <summary> ライブリストの取得時のデータを格納するクラス </summary>
    public class FetchLiveListResponse : IDeserializable
    {
        /// <summary> ライブリストマスタ </summary>
        public List<LiveCampaign> LiveCampaignList { get; set; }
    }

    /// <summary> ライブ </summary>
    public class LiveCampaign : IDeserializable
    {
        /// <summary> ライブID </summary>
        public int LiveId { get; set; }

        /// <summary> スケジュールの終了日 </summary>
        public long EndAt { get; set; }

        /// <summary> 残プレイ回数(プレイ可能状態のスケジュールにのみ設定される) </summary>
        public int? RemainingPlayCount { get; set; }

        /// <summary> 表示優先度 </summary>
        public int DisplayPriority { get; set; }

        /// <summary> ボーナスタイプ </summary>
        public LiveCampaignBonusType? BonusType { get; set; }
    }

    /// <summary> リアルタイムランキングリスト取得リクエスト </summary>
    public class FetchLiveRankingRequest : ISerializable
    {
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="liveDifficultyId">ライブ難易度ID</param>
        public FetchLiveRankingRequest(int liveDifficultyId)
        {
            // The setter is private, so the difficulty ID is set only by this constructor.
            LiveDifficultyId = liveDifficultyId;
        }

        /// <summary> ライブ難易度ID </summary>
        public int LiveDifficultyId { get; private set; }
    }

    /// <summary> リアルタイムランキングリスト取得レスポンス </summary>
    public class FetchLiveRankingResponse : IDeserializable
    {
        /// <summary> ランキングユーザーリスト </summary>
        public List<RankingUser> RankingUsers { get; set; }

        /// <summary> 自分の情報 </summary>
        public MyRankingUser MyRanking { get; set; }
    }

    /// <summary> ランキングユーザー </summary>
    public class RankingUser : IDeserializable
    {
        /// <summary> ユーザーID </summary>
        public int UserId { get; set; }

        /// <summary> ユーザー名 </summary>
        public string Name { get; set; }

        /// <summary> ユーザーレベル </summary>
        public int Level { get; set; }

        /// <summary> メインデッキリーダーカードの絆レベル </summary>
        public int MainDeckLeaderCardIdolLoveLevel { get; set; }

        /// <summary> メインデッキリーダーカードのカードID </summary>
        public int MainDeckLeaderCardId { get; set; }

        /// <summary> メインデッキリーダーカードの覚醒レベル </summary>
        public int MainDeckLeaderCardLevel { get; set; }

        /// <summary> メインデッキリーダーカードのイメージ </summary>
        public CardImageStep MainDeckLeaderCardImageStep { get; set; }

        /// <summary> メインデッキリーダーカードの凸数 </summary>
        public int MainDeckLeaderCardGrade { get; set; }

        /// <summary> 順位 </summary>
        public int? Ranking { get; set; }

        /// <summary> スコア </summary>
        public int? Score { get; set; }
    }

    /// <summary> 自分自身のリアルタイムランキング情報 </summary>
    public class MyRankingUser : IDeserializable
    {
        /// <summary> 現在順位(圏外時はnull) </summary>
        public int? Ranking { get; set; }

        /// <summary> スコア </summary>
        public int? Score { get; set; }
    }

    /// <summary> 恒常ライブ開始リクエスト </summary>
    public class StartLivePermanentRequest : ISerializable
    {
        /// <summary> constructor </summary>
        /// <param name="liveId">ライブID</param>
        /// <param name="liveDifficulty">難易度</param>
        /// <param name="consumeLivePoint">消費ライブポイント</param>
        /// <param name="selectedUserDeckId">選択したデッキ</param>
        /// <param name="recommandCardIds">おすすめカード(微妙な並びはサーバーのロジックに沿ったもの)</param>
        /// <param name="supporterUserId">使用サポーターのユーザーID</param>
        /// <param name="supporterLeaderSkillId">使用サポーターのリーダースキルID</param>
        /// <param name="isAuto">AUTOSPか</param>
        public StartLivePermanentRequest(
            int liveId,
            LiveDifficulty liveDifficulty,
            int consumeLivePoint,
            int? selectedUserDeckId,
            List<int> recommandCardIds,
            int? supporterUserId,
            int? supporterLeaderSkillId,
            bool isAuto)
        {
            // All setters are private, so every field is fixed by this constructor. The three
            // nullable IDs are stored as given, and a null from the caller stays null in the
            // request.
            LiveId = liveId;
            LiveDifficulty = liveDifficulty;
            ConsumeLivePoint = consumeLivePoint;
            SelectedUserDeckId = selectedUserDeckId;
            // The caller's list is kept by reference, not copied. Changes made to it before
            // serialization show up in the request. Its order follows the server's logic, so
            // reordering or deduplicating it would change what the server receives.
            RecommandCardIds = recommandCardIds;
            SupporterUserId = supporterUserId;
            SupporterLeaderSkillId = supporterLeaderSkillId;
            IsAuto = isAuto;
        }

        /// <summary> ライブID </summary>
        public int LiveId { get; private set; }

        /// <summary> 難易度 </summary>
        public LiveDifficulty LiveDifficulty { get; private set; }

        /// <summary> 消費ライブポイント </summary>
        public int ConsumeLivePoint { get; private set; }

        /// <summary> 選択したデッキ </summary>
        public int? SelectedUserDeckId { get; private set; }

        /// <summary> おすすめカード(微妙な並びはサーバーのロジックに沿ったもの) </summary>
        public List<int> RecommandCardIds { get; private set; }

        /// <summary> 使用サポーターのユーザーID  </summary>
        public int? SupporterUserId { get; private set; }

        /// <summary> 使用サポーターのリーダースキルID </summary>
        public int? SupporterLeaderSkillId { get; private set; }

        /// <summary> AUTOSPか </summary>
        public bool IsAuto { get; private set; }
    }

    /// <summary> 期間限定ライブ(LiveCampaign)開始リクエスト </summary>
    public class StartLiveCampaignRequest : ISerializable
    {
        /// <summary> constructor </summary>
        /// <param name="liveId">ライブID</param>
        /// <param name="liveDifficulty">難易度</param>
        /// <param name="consumeLivePoint">消費ライブポイント</param>
        /// <param name="selectedUserDeckId">選択したデッキ</param>
        /// <param name="recommandCardIds">おすすめカード(微妙な並びはサーバーのロジックに沿ったもの)</param>
        /// <param name="supporterUserId">使用サポーターのユーザーID</param>
        /// <param name="supporterLeaderSkillId">使用サポーターのリーダースキルID</param>
        /// <param name="isAuto">AUTOSPか</param>
        public StartLiveCampaignRequest(
            int liveId,
            LiveDifficulty liveDifficulty,
            int consumeLivePoint,
            int? selectedUserDeckId,
            List<int> recommandCardIds,
            int? supporterUserId,
            int? supporterLeaderSkillId,
            bool isAuto)
        {
            // This has the same fields and rules as StartLivePermanentRequest but is a separate
            // type with no shared base. A change to one constructor is not reflected in the other.
            LiveId = liveId;
            LiveDifficulty = liveDifficulty;
            ConsumeLivePoint = consumeLivePoint;
            SelectedUserDeckId = selectedUserDeckId;
            // The list is stored by reference, the same as in the permanent-live request. Its
            // order is meant to match the server's logic.
            RecommandCardIds = recommandCardIds;
            SupporterUserId = supporterUserId;
            SupporterLeaderSkillId = supporterLeaderSkillId;
            IsAuto = isAuto;
        }

        /// <summary> ライブID </summary>
        public int LiveId { get; private set; }

        /// <summary> 難易度 </summary>
        public LiveDifficulty LiveDifficulty { get; private set; }

        /// <summary> 消費ライブポイント </summary>
        public int ConsumeLivePoint { get; private set; }

        /// <summary> 選択したデッキ </summary>
        public int? SelectedUserDeckId { get; private set; }

        /// <summary> おすすめカード(微妙な並びはサーバーのロジックに沿ったもの) </summary>
        public List<int> RecommandCardIds { get; private set; }

        /// <summary> 使用サポーターのユーザーID  </summary>
        public int? SupporterUserId { get; private set; }

        /// <summary> 使用サポーターのリーダースキルID </summary>
        public int? SupporterLeaderSkillId { get; private set; }

        /// <summary> AUTOSPか </summary>
        public bool IsAuto { get; private set; }
    }

    /// <summary> マラソンイベント期間限定ライブ(LiveCampaign)開始リクエスト </summary>
    public class StartLiveEventMarathonRequest : ISerializable
    {
        /// <summary> constructor </summary>
        /// <param name="liveId">ライブID</param>
        /// <param name="liveDifficulty">難易度</param>
        /// <param name="consumeLivePoint">消費ライブポイント</param>
        /// <param name="selectedUserDeckId">選択したデッキ</param>
        /// <param name="recommandCardIds">おすすめカード(微妙な並びはサーバーのロジックに沿ったもの)</param>
        /// <param name="supporterUserId">使用サポーターのユーザーID</param>
        /// <param name="supporterLeaderSkillId">使用サポーターのリーダースキルID</param>
        /// <param name="isAuto">AUTOSPか</param>
        /// <param name="eventMarathonId">スケジュールに紐づく期間限定ライブID</param>
        public StartLiveEventMarathonRequest(
                int liveId,
                LiveDifficulty liveDifficulty,
                int consumeLivePoint,
                int? selectedUserDeckId,
                List<int> recommandCardIds,
                int? supporterUserId,
                int? supporterLeaderSkillId,
                bool isAuto,
                int eventMarathonId
            )
        {
            // This has the fields of StartLiveCampaignRequest plus EventMarathonId. The other
            // fields follow the same rules.
            LiveId = liveId;
            LiveDifficulty = liveDifficulty;
            ConsumeLivePoint = consumeLivePoint;
            SelectedUserDeckId = selectedUserDeckId;
            // The list is stored by reference and its order is kept as the caller built it.
            RecommandCardIds = recommandCardIds;
            SupporterUserId = supporterUserId;
            SupporterLeaderSkillId = supporterLeaderSkillId;
            IsAuto = isAuto;
            // Unlike the nullable deck and supporter IDs, this is a plain int and is always part
            // of the request.
            EventMarathonId = eventMarathonId;
        }

        /// <summary> ライブID </summary>
        public int LiveId { get; private set; }

        /// <summary> 難易度 </summary>
        public LiveDifficulty LiveDifficulty { get; private set; }

        /// <summary> 消費ライブポイント </summary>
        public int ConsumeLivePoint { get; private set; }

        /// <summary> 選択したデッキ </summary>
        public int? SelectedUserDeckId { get; private set; }

        /// <summary> おすすめカード(微妙な並びはサーバーのロジックに沿ったもの) </summary>
        public List<int> RecommandCardIds { get; private set; }

        /// <summary> 使用サポーターのユーザーID  </summary>
        public int? SupporterUserId { get; private set; }

        /// <summary> 使用サポーターのリーダースキルID </summary>
        public int? SupporterLeaderSkillId { get; private set; }

        /// <summary> AUTOSPか </summary>
        public bool IsAuto { get; private set; }

        /// <summary> スケジュールに紐づく期間限定ライブID </summary>
        public int EventMarathonId { get; private set; }
    }

    /// <summary> ライブ開始時のデータを格納するクラス </summary>
    public class StartLiveResponse : IDeserializable
    {
        /// <summary> ライブの終了データ送信に必要なトランザクションID </summary>
        public int TransactionId { get; set; }

        /// <summary> ノートの出現時間等、ライブ中に使用する譜面情報 </summary>
        public List<NoteInfo> NoteInfoList { get; set; }

        /// <summary> ライブ中に必要なサーバー側で管理する値 </summary>
        public LiveTapInfo LiveTapInfo { get; set; }
    }

    /// <summary> ノートごとの情報 </summary>
    public class NoteInfo : IDeserializable
    {
        /// <summary> ノートをタップごの所要時間 </summary>
        public int TapTime { get; set; }

        /// <summary> スライドノートで使用するトラック番号 </summary>
        public int TrackIndex { get; set; }

        /// <summary> ロングの長さ </summary>
        public int LongDuration { get; set; }

        /// <summary> ロングの始点フラグ </summary>
        public bool IsLongHead { get; set; }

        /// <summary> ロングの終点フラグ </summary>
        public bool IsLongTail { get; set; }

        /// <summary> 同時押しフラグ </summary>
        public bool IsSynchro { get; set; }

        /// <summary> スライドフラグ </summary>
        public bool IsSlide { get; set; }

        /// <summary> スライドアイコンタイプ </summary>
        public LiveSlideNoteIconType SlideNoteIconType { get; set; }

        /// <summary> スキルノートタイプ </summary>
        public LiveSkillNoteType SkillNoteType { get; set; }

        /// <summary> ノートエフェクト </summary>
        public LiveNoteEffect NoteEffect { get; set; }
    }

    /// <summary> ライブ中に必要なサーバー側で管理する値を格納するクラス </summary>
    public class LiveTapInfo : IDeserializable
    {
        /// <summary> MaxPerfect数 </summary>
        public int Maxperfect { get; set; }

        /// <summary> Perfect数 </summary>
        public int Perfect { get; set; }

        /// <summary> Great数 </summary>
        public int Great { get; set; }

        /// <summary> Ok数 </summary>
        public int Ok { get; set; }

        /// <summary> Miss数 </summary>
        public int Miss { get; set; }

        /// <summary> ScoreUpMaxperfect数 </summary>
        public int ScoreUpMaxperfect { get; set; }

        /// <summary> ScoreUpPerfect数 </summary>
        public int ScoreUpPerfect { get; set; }

        /// <summary> ScoreUpGreat数 </summary>
        public int ScoreUpGreat { get; set; }

        /// <summary> ScoreUpOk数 </summary>
        public int ScoreUpOk { get; set; }

        /// <summary> ScoreUpMiss数 </summary>
        public int ScoreUpMiss { get; set; }

        /// <summary> LongNoteHold数 </summary>
        public int LongNoteHold { get; set; }

        /// <summary> Cutin数 </summary>
        public int Cutin { get; set; }

        /// <summary> FullCombo数 </summary>
        public int FullCombo { get; set; }

        /// <summary> POORがGREATに変化した数 </summary>
        public int PoorToGreatCount { get; set; }

        /// <summary> POORがPERFECTに変化した数 </summary>
        public int PoorToPerfectCount { get; set; }
    }

    /// <summary> ライブ開始リトライ可能な例外レスポンス </summary>
    public class StartLiveRecoverableExceptionResponse : IDeserializable
    {
        /// <summary> 翻訳キー </summary>
        public string ErrorKey { get; set; }
    }

    /// <summary> サポーターリストの取得時のデータを格納するクラス </summary>
    public class FetchLiveSupportersResponse : IDeserializable
    {
        /// <summary> サポーターリスト </summary>
        public List<LiveSupporter> Supporters { get; set; }
    }

    /// <summary> サポーター </summary>
    public class LiveSupporter : IDeserializable
    {
        /// <summary> ユーザーID </summary>
        public int UserId { get; set; }

        /// <summary> ユーザー名 </summary>
        public string Name { get; set; }

        /// <summary> ユーザーレベル </summary>
        public int Level { get; set; }

        /// <summary> メインデッキリーダーカードの絆レベル </summary>
        public int MainDeckLeaderCardIdolLoveLevel { get; set; }

        /// <summary> メインデッキリーダーカードのカードID </summary>
        public int MainDeckLeaderCardId { get; set; }

        /// <summary> メインデッキリーダーカードの覚醒レベル </summary>
        public int MainDeckLeaderCardLevel { get; set; }

        /// <summary> メインデッキリーダーカードのイメージ </summary>
        public CardImageStep MainDeckLeaderCardImageStep { get; set; }

        /// <summary> メインデッキリーダーカードの凸数 </summary>
        public int MainDeckLeaderCardGrade { get; set; }

        /// <summary> 最終プレイ日時 </summary>
        public long LastPlayedAt { get; set; }

        /// <summary> フレンドフラグ </summary>
        public bool IsFriend { get; set; }
    }

    /// <summary> ライブ中断から再開するリクエスト </summary>
    public class RecoverLiveRequest : ISerializable
    {
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="transactionId">ライブ終了データトランザクションID</param>
        public RecoverLiveRequest(int transactionId)
        {
            // This is the transaction ID of the interrupted live. The setter is private, so it is
            // fixed here.
            TransactionId = transactionId;
        }

        /// <summary> ライブ終了データトランザクションID </summary>
        public int TransactionId { get; private set; }
    }
}
