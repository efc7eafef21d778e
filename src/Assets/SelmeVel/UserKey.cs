using System;
using Penguin.DM.Dbapi;

namespace SelmeVel
{
    /// <summary>
    /// 端末に保存するユーザの鍵: ユーザID、共通鍵、認証回数、第三者認証の情報.
    /// </summary>
    public static class UserKey
    {
        const string IdKey = "USER_ID";
        const string PwKey = "USER_PW";
        const string AuthCountKey = "AUTH_COUNT";
        const string PlatTokenKey = "PLATTOKEN";
        const string PlatOpenIdKey = "PLATOPENID";
        const string PlatFormKey = "PLATFORM";

        public static bool HasCreatedUser
        {
            get { return GetID() != null && GetPW() != null; }
        }

        public static int? GetID()
        {
            if (!LocalStorage.HasKey(IdKey))
            {
                return null;
            }
            return LocalStorage.GetInt(IdKey);
        }

        public static byte[] GetPW()
        {
            if (!LocalStorage.HasKey(PwKey))
            {
                return null;
            }
            return Convert.FromBase64String(LocalStorage.GetString(PwKey));
        }

        public static void SetIDPW(int userId, byte[] commonKey)
        {
            LocalStorage.SetInt(IdKey, userId);
            LocalStorage.SetString(PwKey, Convert.ToBase64String(commonKey));
            LocalStorage.Save();
        }

        /// <summary>認証回数を1増やして保存し、その値を返す</summary>
        public static int IncrAuthCount()
        {
            var count = LocalStorage.GetInt(AuthCountKey) + 1;
            SetAuthCount(count);
            return count;
        }

        public static void SetAuthCount(int count)
        {
            LocalStorage.SetInt(AuthCountKey, count);
            LocalStorage.Save();
        }

        public static string GetThirdPlatToken()
        {
            return LocalStorage.GetString(PlatTokenKey);
        }

        public static string GetThirdPlatOpenID()
        {
            return LocalStorage.GetString(PlatOpenIdKey);
        }

        public static void SetThirdPlatFormToken(string token)
        {
            LocalStorage.SetString(PlatTokenKey, token);
            LocalStorage.Save();
        }

        public static void SetThirdInfo(ThirdPlatformType platform, string token, string openId)
        {
            LocalStorage.SetInt(PlatFormKey, (int)platform);
            LocalStorage.SetString(PlatTokenKey, token);
            LocalStorage.SetString(PlatOpenIdKey, openId ?? string.Empty);
            LocalStorage.Save();
        }

        /// <summary>連携した第三者認証の種類. 連携していなければ null</summary>
        public static int? GetUserPlatForm()
        {
            if (!LocalStorage.HasKey(PlatFormKey))
            {
                return null;
            }
            return LocalStorage.GetInt(PlatFormKey);
        }
    }
}
