/*
 * Links the app to an external account: Initialize configures the service once,
 * GetRennotoIdAccount runs an authorization flow and keeps its code public-key encrypted, and
 * GetStateBeforeLogin or GetStateAfterLogin then send that code with a masked random key to the
 * server and report a State through the callback. On success they fill the static serviceUserData
 * and serviceUserCommonKey fields. RennotoIdUserData and Migrate read those fields, so they need
 * an earlier Linked result. Reset clears all three stored values.
 */
using System;

using UnityEngine;

using Jackpot.PlatformMessage;
using Jackpot.Social.RennotoId;
using Penguin;
using Penguin.DM;
using SelmeVel.Structure;

using RennotoIdDM = Penguin.DM.RennotoIdDM;
using System.Text;

namespace SelmeVel
{
	/// <summary>
	/// The class for RennotoId.
	/// </summary>
	public static class RennotoId {

        /// <summary>
        /// service user data
        /// </summary>
        static GetRennotoIdDataResponse serviceUserData;

        /// <summary>
        /// service user authorization key
        /// </summary>
        static byte[] serviceUserCommonKey;

        /// <summary>
        /// Set only by Initialize and never cleared, so Reset does not force a second
        /// configuration.
        /// </summary>
        static bool isInitialized;
        /// <summary>
        /// encrypted rennoto id auth code
        /// </summary>
        public static string EncryptedRennotoIdAuthCode { get; private set; }

        /// <summary>
        /// rennoto id data link user data
        /// </summary>
        public static DataLinkUserData RennotoIdUserData {
            get {
                // Builds a new object on each read and dereferences serviceUserData, so it needs
                // an earlier Linked result and must not be read after Reset.
                return new DataLinkUserData(serviceUserData.UserId,
                    serviceUserData.Name,
                    serviceUserData.Rank,
                    serviceUserData.LastLoginAt,
                    serviceUserData.FreeSnsCoin,
                    serviceUserData.PaymentSnsCoin);
            }
        }

		/// <summary>
		/// Initialize RennotoId.
		/// </summary>
		public static void Initialize()
		{
            // Repeated calls return here, so the receiver setup and config below run at most once.
            if (isInitialized)
            {
                return;
            }
			PlatformMessageSetting.Init<PlatformMessageReceiver>();
			Jackpot.Social.RennotoId.Config.Set(Config.RennotoIdEndpointUrl, "penguin", "com.rennoto.penguin");
            isInitialized = true;
		}

        /// <summary>
        /// Get RennotoIdAccount.
        /// </summary>
        public static void GetRennotoIdAccount(Action<bool> callback)
        {
            // The second argument is 16 random bytes written as hex with the dashes removed, which
            // gives 32 characters.
            Authorization.Start(delegate (string authCode) {
                // The flag is inverted: the callback gets true when no connection was made.
                var isNotConnected = true;
                if (!string.IsNullOrEmpty(authCode))
                {
                    isNotConnected = false;
                    // The raw code is not stored; only the base64 of its public-key encryption is
                    // kept for the later data requests.
                    EncryptedRennotoIdAuthCode = Convert.ToBase64String(DMCryptography.PublicEncrypt(Encoding.UTF8.GetBytes(authCode)));
                }
                // A null or empty authCode reaches this line with true and leaves
                // EncryptedRennotoIdAuthCode unchanged.
                callback(isNotConnected);
            }, BitConverter.ToString(DMCryptography.RandomBytes(16)).Replace("-", string.Empty));
        }
        /// <summary>
        /// Get RennotoId Data before login.
        /// </summary>
        public static void GetStateBeforeLogin(Action<RennotoIdDM.State> callback, Action<Action> showAccountLogin)
        {
            // The cancel action is handed out before the flow starts; invoking it aborts
            // authorization and reports NotConnected.
            showAccountLogin(delegate() {
                Authorization.Abort();
                callback(RennotoIdDM.State.NotConnected);
            });

            GetRennotoIdAccount(
                delegate (bool isNotConnected)
                {
                    if (isNotConnected)
                    {
                        callback(RennotoIdDM.State.NotConnected);
                    }
                    else
                    {
                        // A fresh 32-byte key is made per request and sent only in encrypted form
                        // as the mask.
                        var authCommonKey = DMCryptography.RandomBytes(32);
                        string mask = Convert.ToBase64String(DMCryptography.PublicEncrypt(authCommonKey));
                        // The before-login request runs under a temporary session key built from
                        // Config.StartupKey. Both responses call undo before the callback so the
                        // earlier key is restored.
                        DMHttpApi.SetTemporarySessionKey(Config.StartupKey, delegate (Action undo) {
                            new SVAPI.GetRennotoIdDataBeforeLogin().Send(new GetRennotoIdDataRequest(EncryptedRennotoIdAuthCode, mask),
                                delegate (GetRennotoIdDataResponse res) {
                                    undo();
                                    serviceUserData = res;
                                    // The stored key is the local random key XORed with the
                                    // decoded AuthorizationKey from the response.
                                    serviceUserCommonKey = Lib.XorBytes(authCommonKey, Convert.FromBase64String(res.AuthorizationKey));
                                    callback(RennotoIdDM.State.Linked);
                                },
                                delegate (RennotoIdAPIErrorResponse res) {
                                    undo();
                                    // Only a missing-link error maps to NotLinked; every other API
                                    // error becomes ApiError.
                                    if (res.IsNotExistLinkUser)
                                    {
                                        //User doesn't linked to RennotoId.
                                        callback(RennotoIdDM.State.NotLinked);
                                    }
                                    else
                                    {
                                        callback(RennotoIdDM.State.ApiError);
                                    }
                                });
                        });
                    }
                });
        }
        /// <summary>
        /// Get RennotoId Data after login.
        /// </summary>
        public static void GetStateAfterLogin(Action<RennotoIdDM.State> callback, Action<Action> showAccountLogin)
        {
            showAccountLogin(delegate(){
                Authorization.Abort();
                callback(RennotoIdDM.State.NotConnected);
            });

            GetRennotoIdAccount(
                delegate (bool isNotConnected) {
                    if (isNotConnected)
                    {
                        callback(RennotoIdDM.State.NotConnected);
                    }
                    else
                    {
                        var authCommonKey = DMCryptography.RandomBytes(32);
                        string mask = Convert.ToBase64String(DMCryptography.PublicEncrypt(authCommonKey));
                        // Unlike the before-login path, no temporary session key is set, so this
                        // request uses the session that is already active.
                        new SVAPI.GetRennotoIdDataAfterLogin().Send(new GetRennotoIdDataRequest(EncryptedRennotoIdAuthCode, mask),
                            delegate (GetRennotoIdDataResponse res) {
                                serviceUserData = res;
                                serviceUserCommonKey = Lib.XorBytes(authCommonKey, Convert.FromBase64String(res.AuthorizationKey));
                                callback(RennotoIdDM.State.Linked);
                            },
                            delegate (RennotoIdAPIErrorResponse res) {
                                if (res.IsNotExistLinkUser)
                                {
                                    //User doesn't linked to RennotoId.
                                    callback(RennotoIdDM.State.NotLinked);
                                }
                                else
                                {
                                    callback(RennotoIdDM.State.ApiError);
                                }
                            });
                    }
                });
        }
        public static void Migrate()
        {
            // Local storage is cleared before the linked user id and derived key are written
            // through UserKey.SetIDPW.
            PeLocalStorage.Clear();
            UserKey.SetIDPW(serviceUserData.UserId, serviceUserCommonKey);
        }

        public static void Reset()
        {
            // Nulls the linked data, so RennotoIdUserData and Migrate need a new Linked result
            // before they are used again.
            serviceUserData = null;
            serviceUserCommonKey = null;
            EncryptedRennotoIdAuthCode = null;
        }
    }
}
