/*
 * Reads and writes debug overrides kept in LocalStorage: the server endpoint with its startup key,
 * the proxy host and port, an RSA public key, a default god server and an asset-bundle switch.
 * Each getter returns null, or 0 for ProxyPort, when its key is absent, so "not set" is kept apart
 * from a stored value. The endpoint and proxy setters split one space-separated string into two
 * stored values, and a null argument deletes both keys.
 */
using System;
using System.Text;

namespace SelmeVel
{
    public static class DebugServerConfig
    {
        const string ServerKey = "SERVER";
        const string StartupKeyKey = "STARTUP";
        const string ProxyHostKey = "PROXY_HOST";
        const string ProxyPortKey = "PROXY_PORT";
        const string RsaPublicKeyKey = "RSA_PUBLIC_KEY";

        const string DefaultGodServerKey = "DEFAULT_GOD_SERVER";

        const string EnableAssetBundleKey = "ENABLE_ASSET_BUNDLE";

        public static string ServerEndpoint
        {
            get
            {
                if (LocalStorage.HasKey(ServerKey))
                {
                    return LocalStorage.GetString(ServerKey);
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// The key is stored as text and returned as its UTF-8 bytes, so "abc" gives three bytes.
        /// </summary>
        public static byte[] StartupKey
        {
            get
            {
                if (LocalStorage.HasKey(StartupKeyKey))
                {
                    return Encoding.UTF8.GetBytes(LocalStorage.GetString(StartupKeyKey));
                }
                else
                {
                    return null;
                }
            }
        }

        public static string RsaPublicKey
        {
            get
            {
                if (LocalStorage.HasKey(RsaPublicKeyKey))
                {
                    return LocalStorage.GetString(RsaPublicKeyKey);
                }
                else
                {
                    return null;
                }
            }
        }

        public static string ProxyHost
        {
            get
            {
                if (LocalStorage.HasKey(ProxyHostKey))
                {
                    return LocalStorage.GetString(ProxyHostKey);
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// 0 means no port is stored; a stored port of 0 reads the same.
        /// </summary>
        public static int ProxyPort
        {
            get
            {
                if (LocalStorage.HasKey(ProxyPortKey))
                {
                    return LocalStorage.GetInt(ProxyPortKey);
                }
                else
                {
                    return 0;
                }
            }
        }

        public static string DefaultGodServer
        {
            get
            {
                if (LocalStorage.HasKey(DefaultGodServerKey))
                {
                    return LocalStorage.GetString(DefaultGodServerKey);
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Null when unset; otherwise true for any nonzero stored int.
        /// </summary>
        public static bool? EnableAssetBundle
        {
            get
            {
                if (LocalStorage.HasKey(EnableAssetBundleKey))
                {
                    return LocalStorage.GetInt(EnableAssetBundleKey) != 0;
                }
                else
                {
                    return null;
                }
            }
            // Assigning null removes the key, so the getter returns null again rather than false.
            set
            {
                if (value != null)
                {
                    LocalStorage.SetInt(EnableAssetBundleKey, value == true ? 1 : 0);
                }
                else
                {
                    LocalStorage.DeleteKey(EnableAssetBundleKey);
                }
            }
        }

        /// <summary>
        /// サーバの設定を行います
        /// </summary>
        /// <returns>成功した場合はtrue、失敗した場合はfalse</returns>
        /// <param name="config">IPアドレスと署名鍵をスペースで区切ったもの、nullでサーバの設定を削除</param>
        public static bool SetServerEndpoint(string config)
        {
            // Null deletes the server and startup key together.
            if (config == null)
            {
                LocalStorage.DeleteKey(ServerKey);
                LocalStorage.DeleteKey(StartupKeyKey);
                return true;
            }

            // Splits at the first space only: "srv key one" stores server "srv" and key "key one".
            // A string with no space, including "", stores nothing and returns false.
            var i = config.IndexOf(' ');
            if (i < 0)
            {
                return false;
            }

            var server = config.Substring(0, i);
            var key = config.Substring(i + 1);

            LocalStorage.SetString(ServerKey, server);
            LocalStorage.SetString(StartupKeyKey, key);
            return true;
        }

        /// <summary>
        /// プロキシの設定を行います
        /// </summary>
        /// <returns>成功した場合はtrue、失敗した場合はfalse</returns>
        /// <param name="config">ホスト名とポート番号をスペースで区切ったもの、nullでサーバの設定を削除</param>
        public static bool SetProxy(string config)
        {
            if (config == null)
            {
                LocalStorage.DeleteKey(ProxyHostKey);
                LocalStorage.DeleteKey(ProxyPortKey);
                return true;
            }

            var i = config.IndexOf(' ');
            if (i < 0)
            {
                return false;
            }

            var host = config.Substring(0, i);
            int port;
            // A non-numeric port returns false before anything is stored, so the previous proxy
            // settings stay. Example: "proxy 8080" stores host "proxy" and port 8080.
            if (!int.TryParse(config.Substring(i + 1), out port))
            {
                return false;
            }

            LocalStorage.SetString(ProxyHostKey, host);
            LocalStorage.SetInt(ProxyPortKey, port);
            return true;
        }

        /// <summary>
        /// デフォルトの神ゲー連携先を設定します
        /// </summary>
        /// <returns>成功した場合はtrue、失敗した場合はfalse</returns>
        /// <param name="config">ゲームタイトルの1文字目、nullで削除</param>
        public static bool SetDefaultGodServer(string config)
        {
            if (config == null)
            {
                LocalStorage.DeleteKey(DefaultGodServerKey);
                return true;
            }

            // Any non-null string is stored as is, including an empty one, so this setter never
            // returns false.
            LocalStorage.SetString(DefaultGodServerKey, config);
            return true;
        }
    }
}
