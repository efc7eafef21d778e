using Penguin.DM.Dbapi;
using System.Collections.Generic;

namespace SelmeVel.Structure
{
    /// <summary> サウンドマンライブ開始リクエスト </summary>
    public class SoundManLiveRequest : ISerializable
    {
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="liveDifficultyId">ライブ難易ID</param>
        public SoundManLiveRequest(int liveDifficultyId)
        {
            // Only the difficulty ID is sent. The note list in the response is documented as
            // unused because the chart data is shared.
            LiveDifficultyId = liveDifficultyId;
        }

        /// <summary> ライブ難易ID </summary>
        public int LiveDifficultyId { get; private set; }
    }

    /// <summary> サウンドマンライブ開始レスポンス </summary>
    public class SoundManLiveResponse : IDeserializable
    {
        /// <summary>
        /// ノートリスト
        /// 譜面情報は共通のため格納した値は使ってない
        /// </summary>
        public List<NoteInfo> NoteInfoList { get; set; }
    }
}
