// Stands in for the YSDK (Tencent channel) login bridge: no channel SDK is present, so its login never succeeds
// and neither callback is called (as when the SDK's login screen is never answered).
namespace Avalon
{
    public static class YSdkSupport
    {
        public static void LoginYSDK(System.Action onSuccess, System.Action onFailure)
        {
        }
    }
}
