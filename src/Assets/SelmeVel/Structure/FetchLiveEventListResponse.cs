using System.Collections.Generic;

namespace SelmeVel.Structure
{
    /// <summary>
    /// FetchLiveEventList api 와 KeepAlive response 에서 사용.
    /// </summary>
    public class FetchLiveEventListResponse : IDeserializable
    {
        /// <summary>
        /// LiveEventList has the same element type as FetchHomeInfoResponse.LiveEventList.
        /// </summary>
        public FetchLiveEventListResponse() { }
        public List<LiveEvent> LiveEventList { get; set; }
    }
}
