using Penguin.DM.Dbapi;

namespace SelmeVel.Structure
{
    /// <summary>
    /// Payload for the startup call. Both setters are private, so the values given to this
    /// constructor are the ones sent.
    /// </summary>
    public class StartupRequest : ISerializable
    {
        public StartupRequest(string mask, string resemaraDetectionIdentifier)
        {
            Mask = mask;
            ResemaraDetectionIdentifier = resemaraDetectionIdentifier;
        }

        /// <summary> クライアント端末の使用言語に対応したコード </summary>
        public string Mask { get; private set; }

        /// <summary> Resemara Android特有パラメーター </summary>
        public string ResemaraDetectionIdentifier { get; private set; }
    }

    /// <summary> 3rd系のログインのレスポンスを格納するクラス </summary>
    public class ThirdLoginResponse : IDeserializable
    {
        /// <summary> ユーザーID </summary>
        public int UserId { get; set; }

        /// <summary> 新規データならtrue </summary>
        public bool IsNew { get; set; }

        /// <summary> アクセストークン(IsNewがtrueの時のみ設定される値) </summary>
        public string AuthorizationKey { get; set; }

        /// <summary> 認証カウント </summary>
        public int AuthorizationCount { get; set; }

        /// <summary> 凍結データ </summary>
        public VerifyIdFlag VerifyFlag { get; set; }
    }

    /// <summary> 3rd系のログインのリクエストを格納するクラス </summary>
    public class ThirdLoginRequest : ISerializable
    {
        /// <summary> 言語コード </summary>
        public int LanguageCode { get; private set; }

        /// <summary> プラットフォームタイプ </summary>
        public int PlatformType { get; private set; }

        /// <summary> クライアント端末の使用言語に対応したコード </summary>
        public string Mask { get; private set; }

        /// <summary> サードパーティーの種類 </summary>
        public ThirdPlatformType ThirdPlatformType { get; set; }

        /// <summary> サードパーティのユーザーID </summary>
        public string ThirdPlatformUserid { get; set; }

        /// <summary> サードパーティのトークン </summary>
        public string ThirdPlatformToken { get; set; }

        /// <summary> Resemara Android特有パラメーター </summary>
        public string ResemaraDetectionIdentifier { get; private set; }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="languageCode">言語コード</param>
        /// <param name="platformType">プラットフォームタイプ</param>
        /// <param name="platformToken">サードパーティのトークン</param>
        /// <param name="mask">クライアント端末の使用言語に対応したコード</param>
        /// <param name="thirdType">サードパーティーの種類</param>
        /// <param name="resemaraDetectionIdentifier">Resemara Android特有パラメーター</param>
        public ThirdLoginRequest(
            int languageCode,
            int platformType,
            string platformToken,
            string mask,
            ThirdPlatformType thirdType,
            string resemaraDetectionIdentifier)
        {
            // The first three properties and ResemaraDetectionIdentifier have private setters and
            // are set only here. ThirdPlatformType and ThirdPlatformToken keep public setters and
            // can still change after construction.
            LanguageCode = languageCode;
            PlatformType = platformType;
            Mask = mask;
            ThirdPlatformType = thirdType;
            // The platformToken parameter fills ThirdPlatformToken. ThirdPlatformUserid is not
            // assigned here and stays null unless a caller sets it afterwards.
            ThirdPlatformToken = platformToken;
            ResemaraDetectionIdentifier = resemaraDetectionIdentifier;
        }
    }

    /// <summary> 3rd系のアカウント連携のリクエストを格納するクラス </summary>
    public class LinkThirdPlatformRequest : ISerializable
    {
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="platformToken">サードパーティのトークン</param>
        /// <param name="thirdType">サードパーティーの種類</param>
        public LinkThirdPlatformRequest(string platformToken, ThirdPlatformType thirdType)
        {
            // ThirdPlatformUserid is left null here. All three properties have public setters, so
            // callers can change any of them before the request is serialized.
            ThirdPlatformType = thirdType;
            ThirdPlatformToken = platformToken;
        }

        /// <summary> サードパーティーの種類 </summary>
        public ThirdPlatformType ThirdPlatformType { get; set; }

        /// <summary> サードパーティのユーザーID </summary>
        public string ThirdPlatformUserid { get; set; }

        /// <summary> サードパーティのトークン </summary>
        public string ThirdPlatformToken { get; set; }
    }

    /// <summary> 3rd系のアカウント連携結果を格納するクラス </summary>
    public class LinkThirdPlatformResponse : IDeserializable
    {
    }

    /// <summary> ログインのリクエストを格納するクラス </summary>
    public class LoginRequest : ISerializable
    {
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="userId">ユーザーID</param>
        /// <param name="authCount">認証カウント</param>
        /// <param name="mask">マスク</param>
        public LoginRequest(int userId, int authCount, string mask)
        {
            // authCount is sent as AuthCount. InvalidAuthCountResponse carries the server's
            // AuthorizationCount for the case where the server and client counts differ.
            UserId = userId;
            AuthCount = authCount;
            Mask = mask;
        }

        /// <summary> ユーザーID </summary>
        public int UserId { get; private set; }

        /// <summary> 認証カウント </summary>
        public int AuthCount { get; private set; }

        /// <summary> マスク </summary>
        public string Mask { get; private set; }
    }

    /// <summary> Startupのレスポンスを格納するクラス </summary>
    public class StartupResponse : IDeserializable
    {
        /// <summary> ユーザーID </summary>
        public int UserId { get; set; }

        /// <summary> アクセストークン(IsNewがtrueの時のみ設定される値) </summary>
        public string AuthorizationKey { get; set; }
    }

    /// <summary> ログインのレスポンスを格納するクラス </summary>
    public class LoginResponse : IDeserializable
    {
        /// <summary> セッションキー </summary>
        public string SessionKey { get; set; }

        /// <summary> ログインユーザーモデル </summary>
        public UserModel UserModel { get; set; }

        /// <summary> ユーザーの連携情報 </summary>
        public LinkedInfo LinkedInfo { get; set; }

        /// <summary> ユーザーの年齢層 </summary>
        public int? Age { get; set; }

        /// <summary> 利用規約バージョン </summary>
        public int TermsOfUseVersion { get; set; }

        /// <summary> 利用規約  内容 </summary>
        public string TermsOfUseText { get; set; }

        /// <summary> プライバシーポリシー </summary>
        public string PrivacyPolicyText { get; set; }

        /// <summary> 凍結データ </summary>
        public VerifyIdFlag VerifyFlag { get; set; }

        /// <summary> オフライン総時間 </summary>
        public long TimeOffline { get; set; }

        /// <summary> オンライン総時間 </summary>
        public int TotalTimeOnline { get; set; }
    }

    /// <summary> サーバーのカウントとクライアントのカウントが異なる時 </summary>
    public class InvalidAuthCountResponse : IDeserializable
    {
        /// <summary> Authorization Count </summary>
        public int AuthorizationCount { get; set; }
    }

    /// <summary> ユーザーの連携情報 </summary>
    public class LinkedInfo : IDeserializable
    {
        /// <summary> サードパーティの連携済みの場合true </summary>
        public bool IsPlatformLinked { get; set; }

        /// <summary> RennotoIDの連携済みの場合true </summary>
        public bool IsRennotoIdLinked { get; set; }

        /// <summary> ツイッター連携済みならtrue </summary>
        public bool IsTwitterLinked { get; set; }
    }

    /// <summary> 利用規約 信諾リクエストを格納するクラス </summary>
    public class ReadTermsOfUseRequest : ISerializable
    {
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="termsOfUseVersion">利用規約バージョン</param>
        public ReadTermsOfUseRequest(int termsOfUseVersion)
        {
            // The setter is private, so the accepted terms version can only be given through this
            // constructor.
            TermsOfUseVersion = termsOfUseVersion;
        }

        /// <summary> 利用規約バージョン </summary>
        public int TermsOfUseVersion { get; private set; }
    }

    /// <summary> お知らせプラットフォーム </summary>
    public class AppealNoticeItem : IDeserializable
    {
        /// <summary> お知らせID </summary>
        public int AppealNoticeId { get; set; }

        /// <summary> タイトル </summary>
        public string Title { get; set; }

        /// <summary> 本文 </summary>
        public string Content { get; set; }

        /// <summary> バナー </summary>
        public string BannerPath { get; set; }
    }

    /// <summary> 凍結データ </summary>
    public class VerifyIdFlag : IDeserializable
    {
        /// <summary> 凍結中のフラグ </summary>
        public bool IsCloseFlag { get; set; }

        /// <summary> 本人確認が完了しているならTrue </summary>
        public bool IsVerifyed { get; set; }

        /// <summary> 凍結を解除する為の本人確認画面を開くか </summary>
        public bool IsVerifyOpened { get; set; }

        /// <summary> 連携ステータス </summary>
        public bool IsLinked { get; set; }
    }
}
