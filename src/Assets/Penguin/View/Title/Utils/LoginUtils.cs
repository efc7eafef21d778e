namespace Penguin.View.Title.Utils
{
    using System;
    using System.Text.RegularExpressions;
    using Penguin.View.Common;
    using Penguin.DM;
    using Penguin.DM.Dbapi;
    using Penguin.View.Common.Dialog;
    using SelmeVel;

    /// <summary>
    /// ログイン・登録画面の共通処理: 入力チェック、第三者認証の開始、画面間で受け渡すキー.
    /// </summary>
    public static class LoginUtils
    {
        /// <summary>ログイン画面の文言のタグ</summary>
        public const string LT_TAG = "lt";

        public const string ERROR_USERNAME = "ERROR_CLIENT_USERNAME";
        public const string ERROR_PASSWORD = "ERROR_CLIENT_PASSWORD";
        public const string ERROR_MOBILE = "error_mobile_format";
        public const string ERROR_VERIFY_CODE = "ERROR_VERIFY_CODE";
        public const string MOBILE_CODE_SEND_WORD = "MOBILE_CODE_SEND_WORD";
        public const string PASSWORD_NOT_EQULE = "PASSWORD_NOT_EQULE";
        public const string CLEAR_CACHE = "CLEAR_CACHE";

        /// <summary>ダイアログに渡す IMemory のキー</summary>
        public const string SHOW_CLOSE_BTN = "SHOW_CLOSE_BTN";
        public const string BIND_CALLBACK = "BIND_CALLBACK";
        public const string REGISTER_FORM_TO = "REGISTER_FORM_TO";

        /// <summary>登録画面をどこから開いたか</summary>
        public enum RegisterFormType
        {
            Login,
            Bind,
        }

        /// <summary>
        /// 第三者認証でログインする. トークンがあればそれを保存して onLogin を呼ぶ.
        /// なければ認証SDKに任せる (SDKが無い環境ではログインしない).
        /// </summary>
        public static void AvalonLogin(ThirdPlatformType type, Action<ThirdPlatformType> onLogin, string token = null, bool isAuthorized = false)
        {
            if (token != null)
            {
                UserKey.SetThirdInfo(type, token, null);
                onLogin(type);
            }
        }

        /// <summary>
        /// 第三者アカウントを連携する. トークンがあれば保存して onBind を呼ぶ.
        /// なければ認証SDKに任せる (SDKが無い環境では連携しない).
        /// </summary>
        public static void AvalongBindLogin(ThirdPlatformType type, Action onBind, string token = null, bool isAuthorized = false)
        {
            if (token != null)
            {
                UserKey.SetThirdPlatFormToken(token);
                onBind();
            }
        }

        /// <summary>ユーザ名: 携帯番号か通常アカウント名</summary>
        public static bool IsUserNameVaild(string userName)
        {
            return IsMobileVaild(userName) || IsNormalAccountNameVaild(userName);
        }

        /// <summary>通常アカウント名: 英字で始まる英数字と _ の 6～20 文字</summary>
        public static bool IsNormalAccountNameVaild(string userName)
        {
            return userName != null && Regex.IsMatch(userName, "^[A-Za-z][A-Za-z0-9_]{5,19}$");
        }

        /// <summary>パスワード: 空白を含まない 6～20 文字</summary>
        public static bool IsPasswordVaild(string password)
        {
            return password != null && Regex.IsMatch(password, "^[\\x21-\\x7e]{6,20}$");
        }

        /// <summary>携帯番号: 1 で始まる 11 桁</summary>
        public static bool IsMobileVaild(string mobile)
        {
            return mobile != null && Regex.IsMatch(mobile, "^1[0-9]{10}$");
        }

        /// <summary>認証コード: 6 桁の数字</summary>
        public static bool IsVerifyCodeVaild(string code)
        {
            return code != null && Regex.IsMatch(code, "^[0-9]{6}$");
        }

        /// <summary>実名: 漢字 (と中点) の 2～15 文字</summary>
        public static bool IsVaildUserSign(string name)
        {
            return name != null && Regex.IsMatch(name, "^[\\u4e00-\\u9fa5·]{2,15}$");
        }

        /// <summary>身分証番号: 18 桁 (末尾は X も可) で、検査数字が合うもの</summary>
        public static bool CheckIDCard(string id)
        {
            if (id == null || !Regex.IsMatch(id, "^[0-9]{17}[0-9Xx]$"))
            {
                return false;
            }
            int[] weights = { 7, 9, 10, 5, 8, 4, 2, 1, 6, 3, 7, 9, 10, 5, 8, 4, 2 };
            var sum = 0;
            for (var i = 0; i < 17; i++)
            {
                sum += (id[i] - '0') * weights[i];
            }
            return "10X98765432"[sum % 11] == char.ToUpper(id[17]);
        }

        /// <summary>text の start 文字目 (0 始まり) から count 文字を mark で隠す</summary>
        public static string HideString(string text, int start, int count, string mark)
        {
            if (text == null || start >= text.Length)
            {
                return text;
            }
            count = Math.Min(count, text.Length - start);
            var hidden = string.Empty;
            for (var i = 0; i < count; i++)
            {
                hidden += mark;
            }
            return text.Substring(0, start) + hidden + text.Substring(start + count);
        }

        /// <summary>
        /// マスターデータの食い違い (HTTP 475): キャッシュを消してタイトルに戻る.
        /// </summary>
        public static void ShowClearCacheWindow()
        {
            Loading.Hide();
            SystemMessageDialog.Open(LocaleDM.GetText(LT_TAG, CLEAR_CACHE), delegate (CommonDialog.ButtonType t, Jackpot.IMemory p) {
                MasterData.Clear();
                Penguin.View.Transition.BackToTitle();
            });
        }
    }
}
