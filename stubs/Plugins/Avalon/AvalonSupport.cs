// Stands in for the Avalon channel SDK bridge: no channel SDK is present here (IsSupport false), so the
// client runs as the official build: channel id 0 and no platform tag.
namespace Avalon
{
    public class AvalonSupport
    {
        private static readonly AvalonSupport instance = new AvalonSupport();

        public static bool IsSupport
        {
            get { return false; }
        }

        public static AvalonSupport Instance
        {
            get { return instance; }
        }

        public int GetChannelId()
        {
            return 0;
        }

        public string GetPlatFormTag()
        {
            return string.Empty;
        }

        public void CallPay(string payWay, string orderId, string extension, System.Action<bool, string> callback)
        {
            // No channel SDK is here to pay through: the purchase never succeeds.
            callback(false, "unsupported");
        }

        public void PayPlatform(string orderId, string extension, System.Action<bool, string> callback)
        {
            callback(false, "unsupported");
        }
    }
}
