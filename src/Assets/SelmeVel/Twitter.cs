/*
 * Links the game account to Twitter: it logs in, encrypts the session id, token and secret with a
 * public key, and asks the server for the linked user. GetState drives that flow and, on a Linked
 * result, stores the server's user data and a derived common key in static fields. Migrate then
 * uses those fields to clear local storage and save new user keys, and Reset clears them.
 */
using System;
using System.Text;
using Penguin.DM;
using SelmeVel.SVAPI;
using SelmeVel.Structure;
using TwitterKit.Unity;
namespace SelmeVel
{
    public static class Twitter
    {
        public static string EncryptedTwitterId { get; private set; }
        public static string EncryptedTwitterAuth { get; private set; }
        public static string EncryptedTwitterSecret { get; private set; }

        /// <summary>
        /// Set only when GetState receives non-null Data; TwitterUserData and Migrate read it, so
        /// both need a Linked result first.
        /// </summary>
        private static GetTwitterDataResponseData serviceUserData;
        private static byte[] serviceUserCommonKey;
        private static bool isInitialized;

        public static DataLinkUserData TwitterUserData {
            get {
                // Builds a new object on each read and fails if serviceUserData is null.
                return new DataLinkUserData(
                    serviceUserData.UserId,
                    serviceUserData.Name,
                    serviceUserData.Rank,
                    serviceUserData.LastLoginAt,
                    serviceUserData.FreeSnsCoin,
                    serviceUserData.PaymentSnsCoin
                );
            }
        }

        public static void Initialize()
        {
            if( isInitialized ) {
                return;
            }
            TwitterKit.Unity.Twitter.AwakeInit();
            TwitterKit.Unity.Twitter.Init();
            isInitialized = true;
        }

        public static void Logout()
        {
            TwitterKit.Unity.Twitter.LogOut();
        }

        public static void GetState( Action<TwitterDM.State> callback )
        {
            // twitterアカウントを取得する
            GetTwitterAccount( isNotConnected => {
                if( isNotConnected ) {
                    callback.Invoke( TwitterDM.State.NotConnected );
                } else {
                    // nonceをマスクし共通鍵を生成し紐付け状態を得る
                    var randomBytes = DMCryptography.RandomBytes( 32 );
                    var mask = Convert.ToBase64String( DMCryptography.PublicEncrypt( randomBytes ) );
                    // The request runs under a temporary session key; undo is invoked on both
                    // success and error, before the state is reported.
                    DMHttpApi.SetTemporarySessionKey( Config.StartupKey, undo => {
                        new SVAPI.GetTwitterData().Send( new GetTwitterDataRequest( EncryptedTwitterId, EncryptedTwitterAuth, EncryptedTwitterSecret, mask ),
                            res => {
                                undo.Invoke();
                                // A response without Data means no game user is linked to this
                                // Twitter account, so nothing is stored.
                                if( res.Data == null ) {
                                    callback.Invoke( TwitterDM.State.NotLinked );
                                } else {
                                    serviceUserData = res.Data;
                                    // XOR of the local random bytes with the decoded
                                    // AuthorizationKey gives the common key later used by Migrate.
                                    serviceUserCommonKey = Lib.XorBytes( randomBytes, Convert.FromBase64String( res.Data.AuthorizationKey ) );
                                    callback.Invoke( TwitterDM.State.Linked );
                                }
                            },
                            _ => {
                                undo.Invoke();
                                callback.Invoke( TwitterDM.State.ApiError );
                            } );
                    } );
                }
            } );
        }

        public static void Migrate()
        {
            // Local storage is wiped before the new IDs are saved, so the previous account's
            // stored data is dropped.
            PeLocalStorage.Clear();
            // user_idと共通鍵からセッション用IDを算出しUserKeysに保存する。以降この情報を用いてsessionKeyを更新する
            UserKey.SetIDPW( serviceUserData.UserId, serviceUserCommonKey );
        }

        public static void Reset()
        {
            // Clears the cached user data, key and encrypted credentials but not isInitialized, so
            // Migrate needs a new Linked result.
            serviceUserData = null;
            serviceUserCommonKey = null;
            EncryptedTwitterId = null;
            EncryptedTwitterAuth = null;
            EncryptedTwitterSecret = null;
        }

        private static void GetTwitterAccount( Action<bool> callback )
        {
            var session = TwitterKit.Unity.Twitter.Session;
            // An existing session is reused without login; otherwise a failed LogIn reports true,
            // meaning not connected.
            if( session != null ) {
                OnTwitterLoginComplete( session, () => callback.Invoke( false ) );
            } else {
                TwitterKit.Unity.Twitter.LogIn(
                    s => OnTwitterLoginComplete( s, () => callback.Invoke( false ) ),
                    _ => callback.Invoke( true ) );
            }
        }

        private static void OnTwitterLoginComplete( TwitterSession session, Action callback )
        {
            // Each credential is UTF-8 encoded, public-key encrypted and Base64 encoded so it can
            // travel in the request as a string.
            EncryptedTwitterId = Convert.ToBase64String( DMCryptography.PublicEncrypt( Encoding.UTF8.GetBytes( session.id.ToString() ) ) );
            EncryptedTwitterAuth = Convert.ToBase64String( DMCryptography.PublicEncrypt( Encoding.UTF8.GetBytes( session.authToken.token ) ) );
            EncryptedTwitterSecret = Convert.ToBase64String( DMCryptography.PublicEncrypt( Encoding.UTF8.GetBytes( session.authToken.secret ) ) );
            callback.Invoke();
        }
    }
}
