/*
 * Wraps the server's account endpoints as static methods with callbacks. Each method builds a
 * typed request, sends it through the matching SVAPI call, and passes either the response or
 * nothing to the success callback. On failure, the error code becomes localized text through
 * GetErrorWordMessage, so callers only ever get a string. The login, registration, verify-code,
 * password reset, mobile verification and existence-check calls are sent while Config.StartupKey
 * is set as a temporary session key. The identity, third-platform, activity and activation calls
 * are sent directly.
 */
using System;

using UnityEngine;

using Penguin;
using Penguin.DM;
using Penguin.DM.Dbapi;
using Jackpot;
using SelmeVel;
using SelmeVel.Structure;

namespace SelmeVel
{
    /// <summary>
    /// KcAccount.
    /// </summary>
    public static class KcAccount
    {
        /// <summary>
        /// This is the locale table key that GetErrorWordMessage passes to LocaleDM.GetText for
        /// every error lookup.
        /// </summary>
        private static readonly string tag = "lt";

        /// <summary>
        /// Get message by error code.
        /// </summary>
        private static string GetErrorWordMessage(ErrorCode co)
        {
            // The text key is the ErrorCode member's name. Renaming an enum member changes which
            // localized text is found.
            return Penguin.DM.LocaleDM.GetText(tag, co.ToString());
        }

        /// <summary>
        /// Login a KcAccount.
        /// </summary>
        public static void Login(string username , string password, Action<LoginKcAccountResponse> onComplete , Action<string> onFailed)
        {
            var req = new LoginKcAccountRequest(username, password, SystemInfo.operatingSystem, SystemInfo.operatingSystem);

            // The request is sent only inside this callback, while the startup key is in place as
            // the temporary session key.
            DMHttpApi.SetTemporarySessionKey(Config.StartupKey, delegate (Action undo) {
                new SVAPI.LoginKcAccount().Send(req,
                delegate (LoginKcAccountResponse res) {
                    // undo is called on both the success and error paths, before the caller's
                    // callback, so the temporary key is undone however the call ends.
                    undo();
                    onComplete(res);
                },
                delegate (CommonErrorResponse err) {
                    undo();
                    // The caller receives localized text instead of the numeric ErrorCode, so it
                    // cannot branch on the code itself.
                    onFailed(GetErrorWordMessage(err.ErrorCode));
                });
            });
            
        }
        /// <summary>
        /// Register a KcAccount.
        /// </summary>
        public static void Register(string username, string password, KcAccountType regType, Action<RegisterKcAccountResponse> onSucceed, Action<string> onFailed, string verifyCode = null)
        {
            // verifyCode defaults to null, so a registration made without a code sends a null
            // VerifyCode.
            var request = new RegisterKcAccountRequest {
                UserName = username,
                Password = password,
                RegisterType = regType,
                VerifyCode = verifyCode,
            };

            // This uses the same startup-key wrapper as Login, and undo runs first in both
            // branches.
            DMHttpApi.SetTemporarySessionKey(Config.StartupKey, delegate (Action undo) {
                new SVAPI.RegisterKcAccount().Send(request,
                delegate (RegisterKcAccountResponse res) {
                    undo();
                    onSucceed(res);
                },
                delegate (CommonErrorResponse err) {
                    undo();
                    onFailed(GetErrorWordMessage(err.ErrorCode));
                });
            });
        }

        /// <summary>
        /// GetVerifyCode
        /// </summary>
        public static void GetVerifyCode(string mobile, VerifyCodeType method, Action onSuceed, Action<string> onFailed)
        {
            // method chooses the VerifyCodeType to request. The response body is ignored, and
            // success only triggers onSuceed.
            var req = new GetVerifyCodeRequest(mobile, method);

            DMHttpApi.SetTemporarySessionKey(Config.StartupKey, delegate (Action undo) {
                new SVAPI.GetVerifyCode().Send(req,
                delegate (GetVerifyCodeResponse res) {
                    undo();
                    onSuceed();
                },
                delegate (CommonErrorResponse err) {
                    undo();
                    onFailed(GetErrorWordMessage(err.ErrorCode));
                });
            });
        }

        /// <summary>
        /// ResetPassword
        /// </summary>
        public static void ResetPassword(string account, string password, string verifyCode, Action onSuceed, Action<string> onFailed)
        {
            // verifyCode is expected to come from an earlier GetVerifyCode call for the same
            // account.
            var req = new ResetPasswordRequest(account, password, verifyCode);

            DMHttpApi.SetTemporarySessionKey(Config.StartupKey, delegate (Action undo) {
                new SVAPI.ResetPassword().Send(req,

                delegate (ResetPasswordResponse res) {
                    undo();
                    onSuceed();
                },

                delegate (CommonErrorResponse err) {
                    undo();
                    onFailed(GetErrorWordMessage(err.ErrorCode));
                });
            });
        }

        /// <summary>
        /// verify mobile
        /// </summary>
        public static void VerifyMobile(string account, string mobileCode, Action onSuceed, Action<string> onFailed)
        {
            // This is sent under the startup key, like the other calls made before login.
            var req = new VerifyMobileRequest(account, mobileCode);

            DMHttpApi.SetTemporarySessionKey(Config.StartupKey, delegate (Action undo) {
                new SVAPI.VerifyMobile().Send(req,

                delegate (VerifyMobileResponse res) {
                    undo();
                    onSuceed();
                },

                delegate (CommonErrorResponse err) {
                    undo();
                    onFailed(GetErrorWordMessage(err.ErrorCode));
                });
            });
        }
        /// <summary>
        /// When the account is super xin
        /// </summary>
        public static void VerifyUserIdentity(string username, string idCode, string mobile, Action onSuceed, Action<string> onFailed)
        {
            // There is no SetTemporarySessionKey wrapper here, so the request goes out with
            // whatever session key is current.
            new SVAPI.VerifyUserIdentity().Send(new VerifyUserIdentityRequest(username, idCode, mobile),
                delegate (VerifyUserIdentityResponse res) {
                    onSuceed();
                },
                delegate (CommonErrorResponse err) {
                    onFailed(GetErrorWordMessage(err.ErrorCode));
                });
        }
        /// <summary>
        /// Link third platform
        /// </summary>
        public static void BindThirdPlatform(string token, ThirdPlatformType type, Action onSuceed, Action<string> onFailed, string openId = null)
        {
            // openId defaults to null and is copied into ThirdPlatformUserid. This call also skips
            // the temporary startup key.
            var request = new LinkThirdPlatformRequest(token, type) {
                ThirdPlatformUserid = openId,
            };

            new SVAPI.LinkThirdPlatform().Send(request,
                delegate (LinkThirdPlatformResponse res) {
                    onSuceed();
                },
                delegate (CommonErrorResponse err) {
                    onFailed(GetErrorWordMessage(err.ErrorCode));
                });
        }

        /// <summary>
        /// Get user active status in this device
        /// </summary>
        public static void VerifyUserIsActive(Action<bool> onSuceed)
        {
            // Only a success handler is supplied, so no failure reaches the caller. onSuceed
            // receives just res.IsActive.
            new SVAPI.VerifyUserIsActive().Send((VerifyUserIsActiveResponse res) => onSuceed(res.IsActive));
        }
        /// <summary>
        /// 激活游戏，输入激活码
        /// </summary>
        public static void ActiveGame(string activeCode, Action onSuceed, Action<string> onFailed)
        {
            // Activation is sent without the startup-key wrapper, so it depends on the current
            // session.
            new SVAPI.ActiveGame().Send(
                new ActiveGameRequest(activeCode),
                (ActiveGameResponse res) =>
                {
                    onSuceed();
                },
                (CommonErrorResponse fa) =>
                {
                    onFailed(GetErrorWordMessage(fa.ErrorCode));
                });
        }
        /// <summary>
        /// 账号是否已存在，不存在返回错误
        /// </summary>
        public static void CheckUserIsExist(string account, Action onSuceed, Action<string> onFailed)
        {
            // The response carries no data. Reaching onSuceed is the only signal that the account
            // exists, and every other outcome arrives as localized text.
            DMHttpApi.SetTemporarySessionKey(Config.StartupKey, delegate (Action undo) {
                new SVAPI.CheckUserIsExist().Send(new CheckUserIsExistRequest(account), delegate (CheckUserIsExistResponse res) {
                    undo();
                    onSuceed();
                }, delegate (CommonErrorResponse fa) {
                    undo();
                    onFailed(GetErrorWordMessage(fa.ErrorCode));
                });
            });
        }
    }
}
