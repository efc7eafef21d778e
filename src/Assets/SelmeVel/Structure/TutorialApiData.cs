using System.Collections.Generic;
using Penguin.DM.Dbapi;

namespace SelmeVel.Structure
{
    /// <summary> ストーリー 物語開放(メイン)リクエストを格納するクラス </summary>
    public class StoryUnlockMainRequest : ISerializable
    {
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="chapterNo">チャプター番号</param>
        /// <param name="partNo">パート番号</param>
        /// <param name="episodeNo">エピソード番号</param>
        public StoryUnlockMainRequest(int chapterNo, int partNo, int episodeNo)
        {
            // The three numbers are sent together and are fixed here because the setters are
            // private. Unlock and read use separate request types with the same fields.
            ChapterNo = chapterNo;
            PartNo = partNo;
            EpisodeNo = episodeNo;
        }

        /// <summary> チャプター番号 </summary>
        public int ChapterNo { get; private set; }

        /// <summary> パート番号 </summary>
        public int PartNo { get; private set; }

        /// <summary> エピソード番号 </summary>
        public int EpisodeNo { get; private set; }
    }

    /// <summary> ストーリー 物語リクエストを格納するクラス(メイン) </summary>
    public class StoryReadMainRequest : ISerializable
    {
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="chapterNo">チャプター番号</param>
        /// <param name="partNo">パート番号</param>
        /// <param name="episodeNo">エピソード番号</param>
        public StoryReadMainRequest(int chapterNo, int partNo, int episodeNo)
        {
            // This has the same three fields as StoryUnlockMainRequest but is a separate type. A
            // change to one does not carry over to the other.
            ChapterNo = chapterNo;
            PartNo = partNo;
            EpisodeNo = episodeNo;
        }

        /// <summary> チャプター番号 </summary>
        public int ChapterNo { get; private set; }

        /// <summary> パート番号 </summary>
        public int PartNo { get; private set; }

        /// <summary> エピソード番号 </summary>
        public int EpisodeNo { get; private set; }
    }

    /// <summary> ストーリー 物語リクエストを格納するクラス(サイド) </summary>
    public class StoryReadSideRequest : ISerializable
    {
        /// <summary> constructor </summary>
        /// <param name="cardId">カードID</param>
        /// <param name="episodeNo">エピソード番号</param>
        public StoryReadSideRequest(int cardId, int episodeNo)
        {
            // Side stories are addressed by card ID plus episode number instead of by chapter and
            // part.
            CardId = cardId;
            EpisodeNo = episodeNo;
        }

        /// <summary> カードID </summary>
        public int CardId { get; private set; }

        /// <summary> エピソード番号 </summary>
        public int EpisodeNo { get; private set; }
    }

    ///<summary> ストーリー 物語開放リクエストを格納するクラス(プラットフォーム) </summary>
    public class StoryUnlockEventMarathonRequest : ISerializable
    {
        /// <summary> constructor </summary>
        /// <param name="eventMaratonId">対象イベントのId</param>
        /// <param name="episodeNo">エピソード番号</param>
        public StoryUnlockEventMarathonRequest(int eventMaratonId, int episodeNo)
        {
            // The parameter is spelled eventMaratonId, unlike the EventMarathonId property it
            // fills. Callers using named arguments must use the parameter's spelling.
            EventMarathonId = eventMaratonId;
            EpisodeNo = episodeNo;
        }

        /// <summary> 対象イベントのId </summary>
        public int EventMarathonId { get; private set; }

        /// <summary> エピソード番号 </summary>
        public int EpisodeNo { get; private set; }
    }

    /// <summary> ストーリー 物語リクエストを格納するクラス(プラットフォーム) </summary>
    public class StoryReadEventMarathonRequest : ISerializable
    {
        /// <summary> constructor </summary>
        /// <param name="eventMaratonId">対象イベントのId</param>
        /// <param name="episodeNo">エピソード番号</param>
        public StoryReadEventMarathonRequest(int eventMaratonId, int episodeNo)
        {
            // The parameter spelling again differs from the property. The unlock and read event
            // requests carry identical fields.
            EventMarathonId = eventMaratonId;
            EpisodeNo = episodeNo;
        }

        /// <summary> 対象イベントのId </summary>
        public int EventMarathonId { get; private set; }

        /// <summary> エピソード番号 </summary>
        public int EpisodeNo { get; private set; }
    }

    /// <summary> アイドル物語(イベント)のレスポンスを格納するクラス </summary>
    public class StoryEventEpisode : IDeserializable
    {
        /// <summary> ユニークID </summary>
        public int UniqueId { get; set; }

        /// <summary> エピソード番号 </summary>
        public int EpisodeNo { get; set; }

        /// <summary> タイトル </summary>
        public string Title { get; set; }

        /// <summary> ファイル名 </summary>
        public string FileName { get; set; }

        /// <summary> 最低プラットフォームポイント </summary>
        public int StoryEventPoint { get; set; }
    }

    /// <summary> チュートリアルレスポンス　マスタデータ </summary>
    public class TutorialNextStepResponse : IDeserializable
    {
        /// <summary> ユーザーモデル </summary>
        public UserModel UserModel { get; set; }
    }

    /// <summary> 相談に乗ってほしいアイドルを決めるリクエストを格納するクラス </summary>
    public class SetInitialFavoriteIdolRequest : ISerializable
    {
        /// <summary> constructor </summary>
        /// <param name="idolId">相談に乗ってほしいアイドルId</param>
        public SetInitialFavoriteIdolRequest(int idolId)
        {
            // Unlike the story requests, IdolId keeps a public setter and can be changed after
            // construction.
            IdolId = idolId;
        }

        /// <summary> 相談に乗ってほしいアイドルId </summary>
        public int IdolId { get; set; }
    }

    /// <summary> チュートリアルレスポンス　マスタデータ </summary>
    public class TutorialStartLiveResponse : IDeserializable
    {
        /// <summary>
        /// ノートリスト
        /// 譜面情報は共通のため格納した値は使ってない
        /// </summary>
        public List<NoteInfo> NoteInfoList { get; set; }
    }
}
