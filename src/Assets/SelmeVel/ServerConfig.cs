/*
 * Holds build-wide settings as static fields: server and master-data endpoints, startup and cipher
 * keys, feature switches, a build identifier, and app ids, redirect and scope values for outside
 * services.
 */
using System.Text;

namespace SelmeVel
{
    public static class ServerConfig
    {
        public static readonly bool AntiAddictionEnable = true;
        /// <summary>
        /// ServerEndpoint and ServerMasterDataEndpoint are the only fields here that are not
        /// readonly, so they can be reassigned at run time.
        /// </summary>
        public static string ServerEndpoint = "https://api.game.example";
        /// <summary>
        /// Computed once, as UTF-8 bytes of the string, when the class is first initialized.
        /// </summary>
        public static readonly byte[] StartupKey = Encoding.UTF8.GetBytes("YOUR_STARTUP_KEY");
        public static readonly string CipherKey = "YOUR_CIPHER_KEY";
        public static readonly bool EnableAssetBundle = true;
        public static readonly bool EnablePlatformGameService = false;
        public static readonly string BuildId = "android H 364";
        public static readonly string RennotoIdEndpointUrl = string.Empty;
        public static readonly string PlatFormTag = null;
        public static readonly string WbAppId = "YOUR_WEIBO_APP_ID";
        public static readonly string WbRedirectUrl = "https://api.weibo.com/oauth2/default.html";
        /// <summary>
        /// One comma-separated list of permission names with no spaces.
        /// </summary>
        public static readonly string WbScope = "email,direct_messages_read,direct_messages_write,friendships_groups_read,friendships_groups_write,statuses_to_me_read,follow_app_official_microblog,invitation_write";
        public static readonly string WxAppId = "YOUR_WECHAT_APP_ID";
        public static readonly string MiPushId = "YOUR_MIPUSH_APP_ID";
        public static readonly string MiPushKey = "YOUR_MIPUSH_APP_KEY";
        public static readonly string BuglyAppId = "YOUR_BUGLY_APP_ID";
        public static string ServerMasterDataEndpoint = "https://static.game.example";
    }
}
