/*
 * Signs and sends game API requests as HTTP POSTs, checks the signature on each response, and
 * turns each outcome into success, retry, reboot, maintenance, update, warning or ban. Call builds
 * the query string and wraps the body with an HMAC digest in MakeRequestData. It then hands off to
 * CallMain, which posts through Post and sorts each response into a CallError for Call's error
 * delegate. All calls share the static fields: gSessionKey keys both the request and response
 * digests, gUserId is added to each query, gConn holds the request in flight, and guardPath blocks
 * a second guarded call. Login and ThirdLogin set up keys and stored credentials, and Logout
 * clears the shared fields.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Penguin.DM.Dbapi;
using UnityEngine;

namespace SelmeVel
{

    /// <summary>
    /// DM Network API Class.
    /// </summary>
    public static class DMHttpApi
    {

        /// <summary>
        /// Outcome classes that CallMain produces. The first four differ only in how Call retries
        /// them, and INVALID_SIGNATURE is handled exactly like ERROR_REBOOT. The last four go to
        /// their own HttpSubject handlers without touching the retry counters.
        /// </summary>
        enum CallError
        {
            // 失敗
            ERROR_FINITE_RETRY, // 有限回数のリトライ可（0回～RetryCountMax）
            ERROR_INFINITE_RETRY, // 無限回数のリトライ可
            ERROR_RETRY_NO_DELAY, // 無限回数のリトライ可（即リトライ可能）
            ERROR_REBOOT, // リトライ不可

            // その他
            INVALID_SIGNATURE, // 署名が不正

            // メンテナンス
            MAINTENANCE,

            // 大型アップデート
            MAJOR_UPDATE,

            // 警告
            CAUTION_WARNING,

            // BAN
            CAUTION_BAN,
        }

        /// <summary>
        /// リトライ回数上限
        /// </summary>
        const int RetryCountMax = 5;
        /// <summary>
        /// タイムアウトによるリトライ回数上限
        /// </summary>
        const int TimeoutCountMax = 3;
        /// <summary>
        /// リトライするまでの遅延(秒)
        /// </summary>
        const float RetryCoolingOff = 3.0f;

        /// <summary>
        /// Set by the login closure and appended as the u query parameter. It is null before login
        /// and after Logout, which is what HasUserId reports.
        /// </summary>
        static int? gUserId = null;
        static byte[] gSessionKey = null;
        /// <summary>
        /// The request in flight. CallMain cancels it before posting a new one and clears it when a
        /// response arrives; Logout cancels it too.
        /// </summary>
        static Jackpot.Network.HTTPRequest gConn;

        /// <summary>
        /// Counter appended to each request id. Only Logout resets it to 0, so the ids in one
        /// session end in 1, 2, 3 and so on.
        /// </summary>
        static int cmdNum;

        /// <summary>
        /// Path of the guarded call in progress, or null. Call throws if a second guarded call
        /// starts while it is set, and both of Call's delegates clear it.
        /// </summary>
        static string guardPath = null;

        public static bool IsGuarded
        {
            get { return guardPath != null; }
        }

        public static bool HasUserId
        {
            get { return gUserId != null; }
        }

        /// <summary>
        /// http通信の生呼び出し
        /// </summary>
        /// <param name="path">プロトコルのパス</param>
        /// <param name="data">リクエストボディデータ</param>
        /// <param name="onSuccess">正常終了コールバック。第２引数のfloatは送信時の通信に失敗してから再度送信した場合にサーバへ投げた時間</param>
        /// <param name="isGuarded">プロトコルの二重起動の防止処理を行う</param>
        /// <param name="masterVersion">マスターデータバージョン</param>
        public static void Call(
            string path,
            byte[] data,
            Action<byte[], float> onSuccess,
            bool isGuarded,
            bool showRetryDialog,
            string masterVersion)
        {

            // Sent as the fixed p query parameter on every request.
            var p = "a";

            var requestPath = path;
            float sentTime = UnityEngine.Time.realtimeSinceStartup;

            // The id is made before the guard check, so a guarded call that is then rejected still
            // advances cmdNum.
            var id = CreateRequestId();
            if (masterVersion != null)
            {
                // Example: path "/x", master version "5", id "ab12…1", user 7 and timestamp 99
                // give "/x?p=a&mv=5&id=ab12…1&u=7&t=99".
                requestPath += string.Format("?p={0}&mv={1}&id=", p, masterVersion);
            }
            else
            {
                requestPath += string.Format("?p={0}&id=", p);
            }
            requestPath += id;
            if (gUserId != null)
            {
                requestPath += string.Format("&u={0}", gUserId.Value);
            }
            // The t parameter is left out while Clock has no timestamp.
            var timestamp = Clock.Timestamp;
            if (timestamp != null)
            {
                requestPath += string.Format("&t={0}", timestamp.Value);
            }

            UnityEngine.Debug.Log("[ApiRequest Body]" + Encoding.UTF8.GetString(data));
            // The digest covers the full path including the query string, and CallMain checks the
            // response against the same requestPath. Neither the path nor the body may change
            // after this line.
            var requestData = MakeRequestData(requestPath, data);

            // OnStart is reported before the guard check, so it fires even for a call that then
            // throws.
            HttpSubject.OnStart(isGuarded);

            if (isGuarded)
            {
                // Only guarded calls check or set guardPath; an unguarded call ignores it.
                if (guardPath != null)
                {
                    throw new Exception(string.Format("DMHttpAPI is guarded : {0} {1}", guardPath, path));
                }
                guardPath = path;
            }

            // These counters live in this Call's closure and last across every retry of the
            // request, because each retry action re-enters CallMain with the same error delegate.
            int errorCounter = 0;
            int timeoutCounter = 0;

            // 自動リトライ付きの呼出メソッド
            string platformTag = SelmeVel.Config.GetPlatFormTag();
            // The header dictionary and requestData built here are reused unchanged by every
            // retry.
            CallMain(
                requestPath,
                new Dictionary<string, string> {
                { "Content-Type", "application/json" },
                {"X-AVALON-CHANNEL-ID", SelmeVel.Config.GetPlatFormChannelID() },
                { "X-AVALON-CHANNEL-NAME",platformTag},
                { "X-PGAPP-VERSION",UnityEngine.Application.version },

                

            },
                requestData,
                delegate (byte[] res) {
                    // The guard is cleared before onSuccess runs, so the success callback can
                    // itself start another guarded call without throwing.
                    if (isGuarded)
                    {
                        guardPath = null;
                    }

                    var resBody = Encoding.UTF8.GetString(res);
                    UnityEngine.Debug.Log("[ApiResponse Body]" + resBody);

                    // sentTime is read once at the start of Call and is not updated by retries.
                    onSuccess(res, sentTime);
                },
                delegate (CallError errorType, Jackpot.Network.HTTPStatus httpStatus, string message, Action retry) {

                    // Every error outcome clears the guard. The retry action goes straight to
                    // CallMain, so guardPath stays null while a retry is pending.
                    if (isGuarded)
                    {
                        guardPath = null;
                    }

                    // These four outcomes return before the retry logic and use no counters. Only
                    // CAUTION_WARNING receives a retry action.
                    if (errorType == CallError.MAINTENANCE)
                    {
                        // メンテナンス停止
                        HttpSubject.OnMaintenance(message);
                        return;
                    }

                    if (errorType == CallError.MAJOR_UPDATE)
                    {
                        // 大型アプリアップデート
                        HttpSubject.OnMajorUpdate(message);
                        return;
                    }

                    if (errorType == CallError.CAUTION_WARNING)
                    {
                        // 警告
                        HttpSubject.OnWarning(message, retry);
                        return;
                    }

                    if (errorType == CallError.CAUTION_BAN)
                    {
                        // BAN
                        HttpSubject.OnBan(message);
                        return;
                    }

                    // retryFlag chooses between retry and reboot. retryCountUp separates the
                    // delayed dialog path from the timeout path below.
                    var retryFlag = false;
                    var retryCountUp = false;

                    if (errorType == CallError.ERROR_REBOOT || errorType == CallError.INVALID_SIGNATURE)
                    {
                        // 即Reboot
                    }
                    else if (errorType == CallError.ERROR_FINITE_RETRY)
                    {
                        // 有限回数のリトライ可
                        if (errorCounter < RetryCountMax)
                        {
                            // Example: with RetryCountMax 5, the first five such failures retry.
                            // The sixth finds errorCounter at 5 and falls through to OnReboot.
                            errorCounter++;
                            retryFlag = true;
                            retryCountUp = true;
                        }
                    }
                    else if (errorType == CallError.ERROR_INFINITE_RETRY)
                    {
                        // 無限回数のリトライ可
                        retryFlag = true;
                        retryCountUp = true;
                    }
                    else if (errorType == CallError.ERROR_RETRY_NO_DELAY)
                    {
                        // 無限回数のリトライ可(即リトライ可能)
                        retryFlag = true;
                        // Timeouts take the timeoutCounter branch below, not the delayed dialog.
                        retryCountUp = false;
                    }
                    else
                    {
                        // Reached only by a CallError value that none of the branches above
                        // handle.
                        throw new Exception("invalid errorType");
                    }

                    if (retryFlag)
                    {
                        // An unguarded call with showRetryDialog false retries silently after
                        // RetryCoolingOff seconds. This holds for every retryable type, timeouts
                        // included, and no dialog is shown.
                        if (!isGuarded && !showRetryDialog)
                        {
                            // 通信ガードしていない場合はダイアログ無しでリトライ
                            Jackpot.Scheduler.DelaySeconds(RetryCoolingOff, retry);
                        }
                        else if (retryCountUp)
                        {
                            // 自動(サイレント)リトライを行わない　リトライフローダイアログ表示
                            Jackpot.Scheduler.DelaySeconds(RetryCoolingOff, () => {
                                HttpSubject.OnRetry(message, isGuarded, retry);
                            });
                        }
                        else
                        {
                            // タイムアウト時のサイレントリトライ
                            timeoutCounter++;
                            // timeoutCounter is never reset within a Call. The first two timeouts
                            // retry on the next frame; the third and every later one shows the
                            // retry dialog at once.
                            if (timeoutCounter < TimeoutCountMax)
                            {
                                // タイムアウトによる繰り返しリトライ
                                Jackpot.Scheduler.DelayFrame(retry);
                            }
                            else
                            {
                                HttpSubject.OnRetry(message, isGuarded, retry);
                            }
                        }
                    }
                    else
                    {
                        // Reached for ERROR_REBOOT, INVALID_SIGNATURE, and ERROR_FINITE_RETRY once
                        // errorCounter has hit RetryCountMax.
                        HttpSubject.OnReboot(message);
                    }
                }
                );
        }

        /// <summary>
        /// ログイン処理.
        /// 失敗時はreboot.
        /// </summary>
        public static void Login(Action<SelmeVel.Structure.LoginResponse> callback)
        {
            // Captured by the login closure. The failure handler resyncs the auth count and
            // retries only the first time; a second failure does nothing.
            bool retried = false; // 認証カウントの食い違いで起こるauth_errorは一度だけリトライされる

            // 呼ぶたびに認証カウントを増加させた状態でログインリクエストを投げる
            // 認証カウントが食い違うと auth_error が帰ってくる
            Action<int, byte[]> login = null;
            // gUserId and gSessionKey are set to the stored common key first, so the Login request
            // is signed with that key. On success, the session key from the response replaces it.
            login = (userId, commonKey) => {
                gUserId = userId;
                gSessionKey = commonKey;

                // Every attempt, including the resync retry, increments the stored count before
                // sending.
                var authCount = UserKey.IncrAuthCount();
                var randomBytes = DMCryptography.RandomBytes(32);
                var clientNonce = Convert.ToBase64String(DMCryptography.PublicEncrypt(randomBytes));

                new SelmeVel.SVAPI.Login().Send(new SelmeVel.Structure.LoginRequest(userId, authCount, clientNonce), (res) => {
                    // randomBytes belongs to this attempt, so each attempt derives its session key
                    // from its own nonce XORed with the decoded SessionKey.
                    gSessionKey = Lib.XorBytes(randomBytes, Convert.FromBase64String(res.SessionKey));
                    callback(res);

                    AppsFlyerUtil.AppsFlyerService.SetCustomerUserID(userId);
                    ReyunUtil.ReyunService.TrackEvtlogin(userId);
                    AppsFlyerUtil.AppsFlyerService.TrackEvtlogin(userId);
                }, (res) => {
                    // The retry passes the same userId and commonKey. Only the auth count changes,
                    // to the value the server returned.
                    if (!retried) {
                        retried = true;
                        UserKey.SetAuthCount(res.AuthorizationCount);
                        login(userId, commonKey);
                    }
                });
            };

            // A new user is registered unless both the id and the password are stored.
            var savedUserId = UserKey.GetID();
            var password = UserKey.GetPW();
            if (savedUserId != null && password != null) {
                login(savedUserId.Value, password);
            } else {
                {
                    var randomBytes = DMCryptography.RandomBytes(32);
                    var clientNonce = Convert.ToBase64String(DMCryptography.PublicEncrypt(randomBytes));

                    // The Startup request is signed with Config.StartupKey because no per-user key
                    // exists yet.
                    gSessionKey = Config.StartupKey; // ユーザが持つ共通鍵

                    StartupRequestBuilder.Create(clientNonce, (request) =>
                    {
                        new SelmeVel.SVAPI.Startup().Send(request, (res) => {
                            var userId2 = res.UserId;
                            // The per-user common key is derived from this nonce and the returned
                            // AuthorizationKey. It is stored with the new id and then signs the
                            // first Login request.
                            var commonKey = Lib.XorBytes(randomBytes, Convert.FromBase64String(res.AuthorizationKey));

                            UserKey.SetIDPW(userId2, commonKey);

                            AppsFlyerUtil.AppsFlyerService.SetCustomerUserID(userId2);
                            ReyunUtil.ReyunService.TrackEvtRegist(userId2);
                            AppsFlyerUtil.AppsFlyerService.TrackEvtRegist(userId2);

                            login(userId2, commonKey);
                        });
                    });
                }
            }
        }

        /// <summary>
        /// 第三者認証ログイン
        /// </summary>
        public static void ThirdLogin(ThirdPlatformType thirdType,string uniqeId ,Action suceed)
        {
            var randomBytes = DMCryptography.RandomBytes(32);
            var clientNonce = Convert.ToBase64String(DMCryptography.PublicEncrypt(randomBytes));

            // The request is signed with the startup key. gSessionKey keeps that value after this
            // method, and gUserId is not set here.
            gSessionKey = Config.StartupKey; // ユーザが持つ共通鍵

            var request = new SelmeVel.Structure.ThirdLoginRequest(0, 0, UserKey.GetThirdPlatToken(),clientNonce,thirdType, uniqeId);
            // For Weixin, the request also carries the stored open id as ThirdPlatformUserid.
            if (thirdType == ThirdPlatformType.Weixin) {
                request.ThirdPlatformUserid =  UserKey.GetThirdPlatOpenID();
            }
           new SelmeVel.SVAPI.LoginThirdPlatform().Send(request, (res) => {
                var commonKey = Lib.XorBytes(randomBytes, Convert.FromBase64String(res.AuthorizationKey));
                
                // For a new account, the cached PLATTOKEN entry is deleted before the new
                // credentials are stored.
                if (res.IsNew) {
                    //NEWの場合は認証情報を消す
                    LocalStorage.DeleteAllKeyByCached(new List<string>() { "PLATTOKEN" });
                }

                // The auth count, id and derived common key are stored but not applied to gUserId
                // or gSessionKey. No login request is made here; suceed is the only notification.
                UserKey.SetAuthCount(res.AuthorizationCount);
                UserKey.SetIDPW(res.UserId, commonKey);


                AppsFlyerUtil.AppsFlyerService.SetCustomerUserID(res.UserId);
                ReyunUtil.ReyunService.TrackEvtRegist(res.UserId);
                AppsFlyerUtil.AppsFlyerService.TrackEvtRegist(res.UserId);

                suceed();

            });
        }

        /// <summary>
        /// 通信のクリーンアップ
        /// </summary>
        public static void Logout()
        {
            // 通信中断
            if (gConn != null)
            {
                // The cancellation is reported through OnCancel, the same way CallMain reports
                // replacing a request.
                gConn.Cancel();
                HttpSubject.OnCancel();
            }

            // Every shared field is reset, including cmdNum and guardPath, so the next Call starts
            // with no user, no key and no guard.
            gUserId = null;
            gSessionKey = null;
            gConn = null;
            cmdNum = 0;
            guardPath = null;
        }

        /// <summary>
        /// Swaps in key while action runs. Action receives a callback that restores the key held on
        /// entry, overwriting any key set in between.
        /// </summary>
        public static void SetTemporarySessionKey(byte[] key, Action<Action> action) {
            var tmp = gSessionKey;

            gSessionKey = key;

            action(() =>
            {
                gSessionKey = tmp;
            });
        }

        /// <summary>
        /// Returns a new array holding the first length bytes of the current session key.
        /// Array.Copy throws if gSessionKey is null or shorter than length.
        /// </summary>
        public static byte[] CopySessionKey(int length) {
            var key = new byte[length];
            Array.Copy(gSessionKey, key, length);
            return key;
        }

        /// <summary>
        /// Returns the hex HMAC-SHA1, keyed with gSessionKey, of the UTF-8 path, one space, then
        /// length bytes of data starting at start. Example: path "/a?p=a&amp;id=x1" and body "{}"
        /// hash "/a?p=a&amp;id=x1 {}" and give a 40-character string.
        /// </summary>
        private static string CalcDigest(string requestPath, byte[] data, int start, int length)
        {
            var pathBytes = Encoding.UTF8.GetBytes(requestPath);
            var buffer = new byte[pathBytes.Length + 1 + length];

            Array.Copy(pathBytes, 0, buffer, 0, pathBytes.Length);
            buffer[pathBytes.Length] = 0x20; // スペース
            Array.Copy(data, start, buffer, pathBytes.Length + 1, length);

            return Lib.Hexlify(DMCryptography.HmacSha1(buffer, gSessionKey));
        }

        /// <summary>
        /// POSTデータ送信前のユニークなリクエストIDを作ります
        /// </summary>
        /// <returns>リクエストID</returns>
        private static string CreateRequestId()
        {
            // The counter is incremented before use, so the first id after startup or Logout ends
            // in 1. The 8 random bytes give 16 hex characters in front of it.
            cmdNum += 1;

            return Lib.Hexlify(DMCryptography.RandomBytes(8))
                + cmdNum.ToString();
        }

        /// <summary>
        /// Starts a binary POST and returns it so it can be cancelled. onResponse gets true from
        /// the response handler and false from the error handler.
        /// </summary>
        private static Jackpot.Network.HTTPRequest Post(string url, Dictionary<string, string> requestHeader, byte[] requestData, Action<Jackpot.Network.HTTPResponse, bool> onResponse)
        {
            var request = new Jackpot.Network.HTTPRequest(url, Jackpot.Network.HTTPMethod.Post, Jackpot.Network.HTTPRequestType.Binary);
            var proxy = Config.Proxy;
            if (proxy != null) {
                // The proxy from Config is applied only when one is set.
                request.Proxy = proxy;
            }
            foreach (var kv in requestHeader) {
                request.SetHeader(kv.Key, kv.Value);
            }
            request.SetRawBody(requestData);
            request.ResponseHandler = (_, response) => onResponse(response, true);
            request.ErrorHandler = (_, response) => onResponse(response, false);
            request.Send();
            return request;
        }

        /// <summary>
        /// Sends one attempt and routes the result to onSuccess or handleError, apart from the
        /// paths below that resend directly or open the clear-cache window. Retry actions re-invoke
        /// CallMain with the same arguments, so the path, headers, body and digest repeat exactly.
        /// </summary>
        private static void CallMain(
            string requestPath,
            Dictionary<string, string> requestHeader,
            byte[] requestData,
            Action<byte[]> onSuccess,
            Action<CallError, Jackpot.Network.HTTPStatus, string, Action> handleError) // レスポンスハンドラは成功時と失敗時でそれぞれ一回しか呼ばれません
        {
            // Logs the details, builds the user message from the error type, status and exception,
            // and gives handleError a retry action that resends the same request.
            Action<CallError, Jackpot.Network.HTTPStatus, Dictionary<string, string>, byte[], Exception> handleErrorInternal = (errorType, status, header, data, exception) =>
            {
                Action showDialog = () =>
                {
                    Log(LogType.Error, "handle error");
                    Log(LogType.Error, errorType.ToString());
                    Log(LogType.Error, status.ToString());
                    Log(LogType.Error, exception != null ? exception.ToString() : "no exception");
                    
                    var message = HttpSubject.MakeMessage((int)errorType, (int)status, exception);
                    handleError(errorType, status, message, () =>
                    {
                        CallMain(requestPath, requestHeader, requestData, onSuccess, handleError);
                    });
                };
                showDialog();
            };

            // 通信開始
            if (gConn != null)
            {
                // 常に最後の通信をレスポンスハンドラを呼ぶ
                gConn.Cancel();
                // The previous request is cancelled and OnCancel raised, so only the newest
                // request's handlers matter.
                HttpSubject.OnCancel();
            }
            // リクエストをPOSTで送信
            gConn = Post(
                 Config.ServerEndpoint + requestPath,
                 requestHeader,
                 requestData,
                 (response, isSuccess) =>
                 {
                     // gConn is cleared before any handling, so a retry started below does not
                     // cancel this finished request.
                     gConn = null;

                     var statusCode = response.Status;
                     var header = response.Headers;
                     byte[] retData = response.Bytes;

                     // エンドポイントの切り替え
                     if (response.HeaderContains("X-PGAPP-API-EP"))
                     {
                         // The endpoint headers are applied on every response, success or error,
                         // before the body is checked.
                         ServerConfig.ServerEndpoint = response.Headers["X-PGAPP-API-EP"];
                     }
                     if (response.HeaderContains("X-PGAPP-MD-EP"))
                     {
                         ServerConfig.ServerMasterDataEndpoint = response.Headers["X-PGAPP-MD-EP"];
                     }

                     // 署名の存在を期待
                     if (
                         isSuccess &&
                         response.Exception == null &&
                         retData != null &&
                         statusCode == Jackpot.Network.HTTPStatus.OK &&
                         retData.Length >= 40 + 5) // eX.[01233456789abcdef0123456789abcdef9876543]
                     {

                         // The expected layout is '[' + body + ',"' + 40-char hex signature +
                         // '"]', so the signature starts 42 bytes from the end. Example: a 5-byte
                         // body gives 50 bytes, with the signature at offsets 8 to 47 and the
                         // digest over offsets 1 to 5.
                         var signature = new byte[40];
                         Array.Copy(retData, retData.Length - 40 - 2, signature, 0, 40);

                         // The digest uses requestPath and the current gSessionKey. If the key
                         // changes while the request is in flight, the check fails as
                         // INVALID_SIGNATURE.
                         var calcDigest = CalcDigest(requestPath, retData, 1, retData.Length - (1 + 40 + 2 + 2));

                         if (Encoding.UTF8.GetString(signature) != calcDigest)
                         {
                             // 改竄されたときは署名が一致しない
                             handleErrorInternal(CallError.INVALID_SIGNATURE, statusCode, header, retData, null);
                             return;
                         }
                         // onSuccess receives the wrapped bytes, brackets and signature included;
                         // nothing is unwrapped here.
                         onSuccess(retData);
                     }
                     else
                     {
                         // A Forbidden response that OnCaution does not handle falls through to
                         // the status checks below.
                         if (statusCode == Jackpot.Network.HTTPStatus.Forbidden)
                         {
                             var handled = ServerEventReceiver.OnCaution(
                                 retData,
                                 (message) => {
                                     handleError(CallError.CAUTION_WARNING, statusCode, message, () => {
                                         CallMain(requestPath, requestHeader, requestData, onSuccess, handleError);
                                     });
                                 },
                                 (message) => {
                                     // A ban passes no retry action, so Call's OnBan has nothing
                                     // to resume.
                                     handleError(CallError.CAUTION_BAN, statusCode, message, null);
                                 });
                             if (handled)
                             {
                                 return;
                             }
                         }

                        //特殊ステータス：MasterDataの差を修復
                        if (statusCode == (Jackpot.Network.HTTPStatus)(475))
                        {
                            // Neither onSuccess nor handleError runs on this path.
                            Penguin.View.Title.Utils.LoginUtils.ShowClearCacheWindow();
                            return;
                        }

                         // 特殊ステータス
                         if (statusCode == Jackpot.Network.HTTPStatus.Gone)
                         {
                            //アプリアップデ~ト促進
                            string url = string.Empty;
                             // Without the store URL header, the MAJOR_UPDATE message is an empty
                             // string.
                             if(response.HeaderContains("X-PGAPP-STORE-HOME-URL"))
                             {
                              url = response.Headers["X-PGAPP-STORE-HOME-URL"];
                             }                             
                             handleError(CallError.MAJOR_UPDATE, statusCode, url, null);
                             return;
                         }

                         // 特殊ステータス
                         if (statusCode == (Jackpot.Network.HTTPStatus)(470))
                         { // resub error（Retry一つのAPIのみ対応。その他のAPIのリトライは考えられていない）
                            // Resent at once, with no delay and no counter, and without going
                            // through handleError.
                            CallMain(requestPath, requestHeader, requestData, onSuccess, handleError);
                             return;
                         }

                         // サーバメンテナンス
                         if (statusCode == Jackpot.Network.HTTPStatus.ServiceUnavailable)
                         {
                             // A 503 with no matching maintenance event falls into the 501–599
                             // range below and gets a limited number of retries.
                             var message = ServerEventReceiver.OnMaintenance(retData);
                             if (message != null)
                             {
                                 // 対応イベントが見つかる
                                 handleError(CallError.MAINTENANCE, statusCode, message, null);
                                 return;
                             }
                         }

                         // 有限回数リトライ対応のHTTPステータス
                         if (501 <= (int)statusCode && (int)statusCode <= 599)
                         {
                             // Status 500 is outside this range and goes on to the exception
                             // checks.
                             handleErrorInternal(CallError.ERROR_FINITE_RETRY, statusCode, header, retData, response.Exception);
                             return;
                         }
                        

                         // 通信環境の問題
                         if (response.Exception != null)
                         {
                             // Only a WebException is classified. Any other exception, or none,
                             // ends in ERROR_REBOOT after this block.
                             var ex = response.Exception as System.Net.WebException;
                             if (ex != null)
                             {
                                 switch (ex.Status)
                                 {
                                     // These two statuses fall through to the reboot at the end.
                                     case System.Net.WebExceptionStatus.Success:
                                     case System.Net.WebExceptionStatus.ProtocolError:
                                         break;
                                     // A timeout becomes ERROR_RETRY_NO_DELAY, which Call retries
                                     // on the next frame until its timeout limit is reached.
                                     case System.Net.WebExceptionStatus.Timeout:
                                         handleErrorInternal(CallError.ERROR_RETRY_NO_DELAY, statusCode, header, retData, response.Exception);
                                         return;
                                     // Any other network failure is retried with no count.
                                     default:
                                         handleErrorInternal(CallError.ERROR_INFINITE_RETRY, statusCode, header, retData, response.Exception);
                                         return;
                                 }
                             }
                         }

                         // 上記以外はreboot
                         handleErrorInternal(CallError.ERROR_REBOOT, statusCode, header, retData, response.Exception);
                     }
                });
        }

        /// <summary>
        /// Builds a text report from the path, error type, status or exception, and the body if
        /// present. It logs the report and shows it in DebugDialog together with goHandle.
        /// </summary>
        private static void ShowDebugDialog(
            CallError errorType,
            string requestPath,
            Dictionary<string, string> requestHeader,
            Jackpot.Network.HTTPStatus statusCode,
            byte[] actionData,
            Exception exception,
            Action goHandle)
        {
            var debugInfo = "unknown error";

			// exceptionや通信失敗した場合の戻ってきたbodyに情報がある
			if (exception != null)
			{
                var webEx = exception as System.Net.WebException;
                var webExStatus = string.Empty;
                if (webEx != null)
                {
                    webExStatus = webEx.Status.ToString() + " ";
                }

                // With an exception, the HTTP status is left out, and the WebException status, if
                // any, comes before the error type.
                if (actionData != null)
				{
                    debugInfo = string.Format(
                        "{0}\n{1}{2} :\n{3}\n{4}",
                        requestPath,
                        webExStatus,
                        errorType.ToString(),
                        exception,
                        Encoding.GetEncoding("UTF-8").GetString(actionData));
				}
				else
				{
                    debugInfo = string.Format(
                        "{0}\n{1}{2} :\n{3}",
                        requestPath,
                        webExStatus,
                        errorType.ToString(),
                        exception);
				}
			}
			else
			{
				// Without an exception, the HTTP status is shown instead.
				if (actionData != null)
				{
                    debugInfo = string.Format(
                        "{0}\n{1} :\nHTTP {2}\n{3}",
                        requestPath,
                        errorType.ToString(),
                        statusCode.ToString(),
                        Encoding.GetEncoding("UTF-8").GetString(actionData));
				}
				else
				{
                    debugInfo = string.Format(
                        "{0}\n{1} :\nHTTP {2}",
                        requestPath,
                        errorType.ToString(),
                        statusCode.ToString());
				}
			}

            Log(LogType.Error, debugInfo);
            DebugDialog.Show(debugInfo, goHandle);
        }

        /// <summary>
        /// Wraps the body as '[' + data + ',"' + hex digest + '"]', the layout CallMain checks on
        /// responses. Example: data "{}" with a 40-character digest gives 2 + 40 + 5 = 47 bytes.
        /// </summary>
        private static byte[] MakeRequestData(string path, byte[] data)
        {
            var digest = Encoding.UTF8.GetBytes(CalcDigest(path, data, 0, data.Length));
            var ret = new byte[data.Length + digest.Length + 2 + 2 + 1];
            ret[0] = 0x5b; // [
            data.CopyTo(ret, 1);
            ret[data.Length + 1] = 0x2c; // ,
            ret[data.Length + 2] = 0x22; // "
            digest.CopyTo(ret, data.Length + 3);
            ret[ret.Length - 2] = 0x22; // "
            ret[ret.Length - 1] = 0x5d; // ]
            return ret;
        }

        /// <summary>
        /// Every message goes through Config.LogAction under the "DmHttpApi" tag.
        /// </summary>
        private static void Log(LogType type, string message)
        {
            Config.LogAction("DmHttpApi", type, message);
        }
    }
}
