/*
 * Request payload of a platform enum, a device token string and a push service type; the
 * constructor's ptype argument lands in PushType, and all three setters are private.
 */
using Penguin.DM.Dbapi;

namespace SelmeVel.Structure
{
    /// <summary>
    /// HomeInfo リクエスト用。
    /// </summary>
    public class FetchHomeInfoRequest : ISerializable
    {
        public FetchHomeInfoRequest(Platform platform, string deviceToken, PushServiceType ptype)
        {
            Platform = platform;
            DeviceToken = deviceToken;
            PushType = ptype;
        }

        public Platform Platform { get; private set; }
        public string DeviceToken { get; private set; }
        public PushServiceType PushType { get; private set; }
    }
}
