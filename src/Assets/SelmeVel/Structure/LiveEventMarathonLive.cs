/*
 * One marathon live entry, pairing a live number with a live ID; LiveEventMarathon keeps a list of
 * these.
 */
using Penguin.DM.Dbapi;

namespace SelmeVel.Structure
{
    public class LiveEventMarathonLive : IDeserializable
    {
        public LiveEventMarathonLive() { }
        ///<summary>
        /// ライブナンバー
        ///</summary>
        public int LiveNo { get; set; }
        ///<summary>
        /// ライブID
        ///</summary>
        public int LiveId { get; set; }
    }
}
