/*
 * Holds client settings: fixed constants for RSA encryption and the sign-in client, plus static
 * properties that resolve the server endpoint, proxy, startup key and asset bundle flag. Those
 * properties prefer debug overrides that Initialize copies from DebugServerConfig, and otherwise
 * fall back to ServerConfig. Until Initialize runs, every override is null, so the ServerConfig
 * values are used. The endpoint and the startup key throw when neither source has a value. The
 * channel and platform tag helpers ask AvalonSupport first, then fall back to AvalonConfig or
 * ServerConfig.
 */
using UnityEngine;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using System;
using System.Net;

using Avalon;

namespace SelmeVel
{
    public class Config
    {
        public const int RsaKeySize = 1024;
        public const string RsaPublicKey = "<RSAKeyValue><Modulus>x1g0tz0qsBj2zGr0InY021C9gJkdsRU5waougjue5oWFVxEY0Cr0P/U+KLPSAmDPuFDCx8ZOWZmXFP/rG/tn+SO2iKz71cjGtfbTvI8oYMuVl2UZdspz1/Zqzem00aRB49GMPRzkF0OQ9gXF0ewZjiEq+NEiZfibXxM8t2wEFpE=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";
        public const bool UseRsaOaepPadding = true;        
        public const string RennoToIdUrlScheme = "com.rennoto.penguin";
        public const string RennotoIdClientId = "YOUR_CLIENT_ID";

        public static string RennotoIdEndpointUrl
        {
            get
            {
                return ServerConfig.RennotoIdEndpointUrl;
            }
        }

        /// <summary>
        /// Filled only by Initialize; null means no override, so each getter falls back to
        /// ServerConfig.
        /// </summary>
        static string debugServerEndpoint;
        static System.Net.WebProxy debugProxy;
        static byte[] debugStartupKey;
        /// <summary>
        /// Nullable, so an unset override stays distinct from an explicit false.
        /// </summary>
        static bool? debugEnableAssetBundle;

        public static string APP_VERSION;
        public static string APP_CHANNEL_NAME;
        public static string APP_CHANNEL_ID;
        

        public static string ServerEndpoint
        {
            get
            {
                // If DebugServerConfig.ServerEndpoint was null when Initialize ran, or Initialize
                // never ran, ServerConfig.ServerEndpoint is used; if that is null as well, the
                // getter throws.
                string endpoint = debugServerEndpoint ?? ServerConfig.ServerEndpoint;
                if (endpoint == null)
                {
                    throw new Exception("server not set");
                }
                return endpoint;
            }
        }
        
        public static System.Net.WebProxy Proxy
        {
            get
            {
                // There is no ServerConfig fallback here, so this is null unless
                // DebugServerConfig.ProxyHost was set at Initialize.
                return debugProxy;
            }
        }

        public static byte[] StartupKey
        {
            get
            {
                // Same resolution order as ServerEndpoint: the debug key first, then ServerConfig,
                // and a throw when both are null.
                byte[] key = debugStartupKey ?? ServerConfig.StartupKey;
                if (key == null)
                {
                    throw new Exception("startup key not set");
                }
                return key;
            }
        }

        public static string CipherKey
        {
            get
            {
                return ServerConfig.CipherKey ?? "YOUR_CIPHER_KEY";
            }
        }

        public static bool EnableAssetBundle
        {
            get
            {
                if(debugEnableAssetBundle != null)
                {
                    return debugEnableAssetBundle.Value;
                }
                else
                {
                    return ServerConfig.EnableAssetBundle;
                }
            }
        }
        public static bool EnablePlatformGameService
        {
            get
            {
                return false;
            }
        }

        public static string GetPlatFormChannelID()
        {
            // A channel id of 0 counts as not supplied by the platform and yields
            // AvalonConfig.GameChannel; any other value is returned as its decimal string, e.g.
            // 4501 becomes "4501".
            int channelId = AvalonSupport.Instance.GetChannelId();
            if (channelId == 0)
            {
                return AvalonConfig.GameChannel;
            }
            return channelId.ToString();
        }

        public static string GetPlatFormTag()
        {
            string tag = AvalonSupport.Instance.GetPlatFormTag();
            // A null or empty tag from the platform falls back to ServerConfig.PlatFormTag, and to
            // "official" when that is null too.
            if (string.IsNullOrEmpty(tag))
            {
                if (ServerConfig.PlatFormTag == null)
                    tag = "official";
                else
                    tag = ServerConfig.PlatFormTag;
            }
            return tag;
        }

        public static void Initialize()
        {
            // Every call overwrites all overrides, so calling again reloads them, and a null
            // ProxyHost clears any earlier proxy.
            debugServerEndpoint = DebugServerConfig.ServerEndpoint;
            if (DebugServerConfig.ProxyHost != null)
            {

                debugProxy = new System.Net.WebProxy(DebugServerConfig.ProxyHost, DebugServerConfig.ProxyPort);
            }
            else
            {
                debugProxy = null;
            }           
            debugStartupKey = DebugServerConfig.StartupKey;
            debugEnableAssetBundle = DebugServerConfig.EnableAssetBundle;
            // APP_VERSION is assigned only here and stays null until Initialize runs.
            APP_VERSION = Application.version;
        }

        public static void LogAction(string senderName, LogType type, string message)
        {
        }

        //IOS、OFFICE版では指定の文言に変更する
        public static bool IfIosOrOffice()
        {
            bool result = false;

            string channelId = Config.GetPlatFormChannelID();
            // This is a string comparison, so a channel returned from AvalonConfig.GameChannel
            // with these digits also gives true.
            if (channelId == "4501" || channelId == "4503")
            {
                result = true;
            }

            return result;
        }
    }
}
