/*
 * Links a platform game-service account to a game user at boot, for moving an existing user to a
 * new device. GetPlatformToken signs in if needed, reads the player identifier and keeps it
 * public-key encrypted. GetState then sends that encrypted token and a masked random key to the
 * server. A Linked result stores the user data and a derived common key, which Migrate later
 * writes in place of local storage. Reset drops all three stored values.
 */
using System;
using System.Text;
using Jackpot.Social.GameService;
using Penguin;
using Penguin.DM;
using SelmeVel.SVAPI;
using SelmeVel.Structure;

namespace SelmeVel
{
    /// <summary>
    /// プラットフォームのユーザー情報を利用するゲームサービス上の処理を記述します。
    /// </summary>
    public static class PlatformGameService
    {
        /// <summary>
        /// ブート処理の連携のために暗号化したプラットフォームトークン。
        /// </summary>
        public static string EncryptedPlatformToken { get; private set; }

        /// <summary>
        /// ゲームサービスのユーザー情報。
        /// </summary>
        public static Penguin.DM.DataLinkUserData ServiceUserData {
            // A new DataLinkUserData is built on every read. It needs serviceUserData from a
            // Linked GetState and throws while that field is null.
            get {
                return(new Penguin.DM.DataLinkUserData(
                    serviceUserData.UserId, 
                    serviceUserData.Name, 
                    serviceUserData.Rank, 
                    serviceUserData.LastLoginAt,
                    serviceUserData.FreeSnsCoin,
                    serviceUserData.PaymentSnsCoin));
            }
        }

        #region Boot Sequence Process

        /// <summary>
        /// 既存ユーザー向け端末移行機能として、オープニング前の同期処理用のフィールド。
        /// </summary>
        static GetGameServiceDataResponseData serviceUserData;

        /// <summary>
        /// 既存ユーザー向け端末移行機能として、同期処理後にローカル保存する共通鍵のフィールド。
        /// </summary>
        static byte[] serviceUserCommonKey;

        /// <summary>
        /// 初期化済みかどうか。
        /// </summary>
        static bool isInitialized;

        /// <summary>
        /// 新規/既存ユーザー共通の初期化処理。
        /// </summary>
        public static void InitGameService()
        {
            // isInitialized is set only when the service is enabled, so with it disabled every
            // call checks Config again.
            if(isInitialized) return;
            if(Config.EnablePlatformGameService) {
                Jackpot.Social.GameService.PlatformGameService.Instance.Initialize(null, null, true, false);
                isInitialized = true;
            }
        }

        /// <summary>
        /// プラットフォームのゲームサービスにサインインしているかを返却する。
        /// </summary>
        public static bool IsSignedIn() {
            if(!Config.EnablePlatformGameService) return false;
            return Jackpot.Social.GameService.PlatformGameService.Instance.IsSignedIn();
        }

        /// <summary>
        /// ログインした上でプラットフォームトークンを<see cref="System.Text.Encoding.UTF8"/>でエンコードしてパブリック鍵で暗号化して保持し、トークンを返却する。
        /// </summary>
        /// <param name="callback">処理後に実行するアクション。</param>
        public static void GetPlatformToken(Action<string> callback)
        {
            if(Config.EnablePlatformGameService) {
                if(IsSignedIn()) {
                    EncryptReceiveToken(callback);
                } else {
                    // An authentication error gives the callback null, the same result as a
                    // disabled service.
                    Jackpot.Social.GameService.PlatformGameService.Instance.Authenticate(()=> { EncryptReceiveToken(callback); }, err => { callback(null); } );
                }
            }
            else {
                callback(null);
            }
        }

        /// <summary>
        /// ユーザーのゲームサービス上の状態を返却する。
        /// </summary>
        /// <param name="callback">処理後に実行するアクション。</param>
        /// <param name="showAccountLogin">ログイン処理を実行するアクション。</param>
        public static void GetState(Action<PlatformGameServiceDM.State> callback, Action<Action> showAccountLogin)
        {
            // The login action receives a continuation that reports NotConnected; the token
            // request below starts at once, without waiting for that action.
            if(showAccountLogin != null) showAccountLogin(()=>{ callback(PlatformGameServiceDM.State.NotConnected); });
            GetPlatformToken((platformToken) =>{
                // A null token means the service is disabled, authentication failed or no
                // identifier was returned.
                if(platformToken == null){
                    callback(PlatformGameServiceDM.State.NotConnected);
                } else {
                    // These 32 random bytes stay local; only their public-key encryption leaves
                    // the device, as mask.
                    var serviceUserCommonKeyRequest = DMCryptography.RandomBytes(32);
                    var mask = Convert.ToBase64String(DMCryptography.PublicEncrypt(serviceUserCommonKeyRequest));
                    // The request runs with Config.StartupKey as a temporary session key, and
                    // undo() is the first call in the response handler.
                    DMHttpApi.SetTemporarySessionKey(Config.StartupKey, (undo) => {
                        new SelmeVel.SVAPI.GetGameServiceData().Send(new SelmeVel.Structure.GetGameServiceDataRequest(mask, EncryptedPlatformToken), (res) => {
                            undo();
                            // Null Data from the server means the platform account is tied to no
                            // user.
                            if(res.Data == null) {
                                callback(PlatformGameServiceDM.State.NotLinked);
                            } else {
                                serviceUserData = res.Data;
                                // The common key is the request bytes XORed with the decoded
                                // AuthorizationKey. It only comes out right if these are the same
                                // bytes that were sent as mask.
                                serviceUserCommonKey = Lib.XorBytes(serviceUserCommonKeyRequest, Convert.FromBase64String(res.Data.AuthorizationKey));
                                callback(PlatformGameServiceDM.State.Linked);
                            }
                        });
                    });
                }
            });
        }

        /// <summary>
        /// ユーザーのローカルデータを削除し、ゲームサービスのAPIから取得したユーザー情報を反映する。
        /// </summary>
        public static void Migrate()
        {
            // Migrate must follow a Linked GetState; otherwise serviceUserData is null and the
            // next line throws after local storage has already been cleared.
            PeLocalStorage.Clear();
            UserKey.SetIDPW(serviceUserData.UserId, serviceUserCommonKey);
        }

        /// <summary>
        /// 保持しているゲームサービスの情報を破棄する。
        /// </summary>
        public static void Reset()
        {
            // After Reset, ServiceUserData and Migrate fail until GetState links again.
            serviceUserData = null;
            serviceUserCommonKey = null;
            EncryptedPlatformToken = null;
        }

        /// <summary>
        /// プラットフォームユーザー識別子を<see cref="System.Text.Encoding.UTF8"/>でエンコードしてパブリック鍵で暗号化して保持し、識別子を返却する。
        /// </summary>
        /// <param name="callback">処理後に実行するアクション。</param>
        static void EncryptReceiveToken(Action<string> callback)
        {
            var platformToken = Jackpot.Social.GameService.PlatformGameService.Instance.PlayerIdentifier();
            // A null identifier leaves EncryptedPlatformToken unchanged, but the callback still
            // runs with null.
            if(platformToken != null) EncryptedPlatformToken = Convert.ToBase64String(DMCryptography.PublicEncrypt(Encoding.UTF8.GetBytes(platformToken)));
            callback(platformToken);
        }

        #endregion
    }
}
