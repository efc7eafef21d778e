using AppsFlyerUtil;
using Penguin.DM.SelmeVelDM;

namespace Penguin.DM
{
    /// <summary>
    /// AppsFlyer へのイベント送信
    /// </summary>
    public static class AppsFlyer
    {
        /// <summary>
        /// チュートリアル完了
        /// </summary>
        public static void SendTutorialAppsFlyer()
        {
            AppsFlyerService.TrackTutorialEvent(UserDM.UserId);
        }
    }
}
