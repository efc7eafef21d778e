/*
 * Live event record with four long timestamps marking its phases, display asset paths, a BGM cue
 * name and a list of story episodes; FetchLiveEventListResponse and FetchHomeInfoResponse both
 * hold lists of it.
 */
using System.Collections.Generic;

namespace SelmeVel.Structure
{

    /// <summary>
    /// ライブイベント実体。
    /// </summary>
    public class LiveEvent : IDeserializable
    {
        /// <summary>
        /// The class performs no checks, so the ordering of StartAt, OpenAt, CloseAt and EndAt is
        /// whatever the data supplies.
        /// </summary>
        public LiveEvent() { }
        /** ライブイベントid */
        public int EventId { get; set; }
        /** 開催開始時間（エピソードが見れるようになる時間） */
        public long StartAt { get; set; }
        /** 開催解放時間（ライブが出来るようになる時間） */
        public long OpenAt { get; set; }
        /** 開催清算時間（ライブが出来なくなって、貢献度の計算が完了して、ランキング報酬が受け取れるようになる時間） */
        public long CloseAt { get; set; }
        /** 開催終了時間（エピソードが見れなくなっても、ランキングが見れる時間） */
        public long EndAt { get; set; }
        /** タイトル */
        public string Title { get; set; }
        /** 背景画像のパス */
        public string BackgroundAssetPath { get; set; }
        /** バナー画像のパス */
        public string BannerAssetPath { get; set; }
        /** BGM cueName */
        public string BgmCueName { get; set; }
        /** ストーリーエピソードのリスト */
        public List<StoryEventEpisode> StoryEventEpisodeList { get; set; }
    }
}
