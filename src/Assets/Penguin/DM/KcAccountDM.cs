/*
 * Exposes account operations as static methods that pass their arguments and callbacks unchanged
 * to KcAccount. These cover login, registration, verification codes, password reset, mobile and
 * identity verification, third-party binding, activation and existence checks. Results arrive only
 * through the callbacks, and failure callbacks receive a string.
 */
using SelmeVel;
using Penguin.DM.Dbapi;

namespace Penguin.DM {
  public static class KcAccountDM {
    public static void Login(string username, string password, System.Action<SelmeVel.Structure.LoginKcAccountResponse> onComplete, System.Action<string> onFailed) {
      KcAccount.Login(username, password, onComplete, onFailed);
    }

    /// <summary>
    /// verifyCode is optional and is forwarded as given, or as null when it is omitted.
    /// </summary>
    public static void Register(string username, string password, KcAccountType regType, System.Action<SelmeVel.Structure.RegisterKcAccountResponse> onSucceed, System.Action<string> onFailed, string verifyCode = null) {
      KcAccount.Register(username, password, regType, onSucceed, onFailed, verifyCode);
    }

    public static void GetVerifyCode(string mobile, VerifyCodeType method, System.Action onSuceed, System.Action<string> onFailed){
      KcAccount.GetVerifyCode(mobile, method, onSuceed, onFailed);
    }

    public static void ResetPassword(string account, string password, string verifyCode , System.Action onSuceed, System.Action<string> onFailed){
      KcAccount.ResetPassword(account, password, verifyCode, onSuceed, onFailed);
    }
	  public static void VerifyMobile(string account, string mobileCode, System.Action onSuceed, System.Action<string> onFailed){
		  KcAccount.VerifyMobile(account, mobileCode, onSuceed, onFailed);
	  }
    public static void VerifyUserIdentity(string username, string idCode, string mobile, System.Action onSuceed, System.Action<string> onFailed){
      KcAccount.VerifyUserIdentity(username, idCode, mobile, onSuceed, onFailed);
    }
    /// <summary>
    /// openId is optional and is forwarded as given, or as null when it is omitted.
    /// </summary>
    public static void BindThirdPlatform(string token, ThirdPlatformType type, System.Action onSuceed, System.Action<string> onFailed, string openId = null) {
      KcAccount.BindThirdPlatform(token, type, onSuceed, onFailed, openId);
    }

    /// <summary>
    /// Only a success callback taking a bool is passed on; this method has no failure callback.
    /// </summary>
    public static void VerifyUserIsActive(System.Action<bool> onSuceed) {
      KcAccount.VerifyUserIsActive(onSuceed);
    }

    public static void ActiveGame(string code, System.Action suceed, System.Action<string> failed) {
      KcAccount.ActiveGame(code, suceed, failed);
    }

    public static void CheckUserIsExist(string account, System.Action suceed, System.Action<string> failed) {
      KcAccount.CheckUserIsExist(account, suceed, failed);
    }
  }
}
