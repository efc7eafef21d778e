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

        /// <summary>The channel login token: none without a channel SDK.</summary>
        public static string TOKEN
        {
            get { return string.Empty; }
        }

        /// <summary>Nobody is logged in to a channel.</summary>
        public bool IsLogined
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
            /// <summary>Looks for the channel plugin: there is none.</summary>
        public void CheckPlugin(System.Action<bool> callback)
        {
            callback(false);
        }

        public bool IsLoginYSDK()
        {
            return false;
        }

        /// <summary>The channel login never succeeds here.</summary>
        public void Login(System.Action onSuccess, System.Action onFailure, System.Action onStart, System.Action onEnd)
        {
            onStart();
            onEnd();
            onFailure();
        }

        /// <summary>No channel SDK sends a logout to listen to.</summary>
        public void SetSDKListener(System.Action onLogout)
        {
        }

        /// <summary>The channel's exit: the application quits.</summary>
        public void Exit()
        {
            UnityEngine.Application.Quit();
        }

        /// <summary>No channel SDK takes the user's data.</summary>
        public void SubmitUserData(string userId, string userName, long time, string level, int type, string zone, long createdAt)
        {
        }
    }
}
