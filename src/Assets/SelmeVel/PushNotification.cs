/*
 * Starts Firebase setup for push notifications and routes received notification data into game
 * data. InitializeFirebase hands its result callback on to CheckDependencies, which decides what
 * the caller hears back. On receipt, only the parameter dictionary of a notification is used; it
 * is passed to PushNotificationDM to set the push voice condition, while the message text is not
 * read.
 */
using System;
using Penguin;
using Penguin.DM;
using System.Collections.Generic;
using Jackpot.Social.GameService;
using Penguin.DM.SelmeVelDM;

namespace SelmeVel {

    /// <summary>
    /// プッシュ通知の起動処理。
    /// </summary>
    public static class PushNotification {

        /// <summary>
        /// firebase初期化処理を実行。
        /// </summary>
        /// <param name="callback">初期化処理の結果。</param>
        public static void InitializeFirebase(Action<bool> callback) {
            // The callback is passed through unchanged, so its invocation rests entirely with
            // CheckDependencies.
            CheckDependencies(callback);
        }

        /// <summary>
        /// メッセージングの初期化を実施。
        /// </summary>
        public static void InitializeFirebaseMessaging() {
        }

        /// <summary>
        /// 分析データ収集への同意(収集OK)／不同意(収集NG)状態を切り替えます。
        /// </summary>
        /// <param name="enable">分析データの収集を有効化(true)／無効化(false)します。</param>
        public static void SetAnalyticsCollectionEnabled(bool enable = true) {
        }
        
        static void CheckDependencies(Action<bool> callback) { }
    }

    /// <summary>
    /// プッシュ通知で受け取ったデータを処理する。
    /// </summary>
    static class PushNotificationSubject {

        /// <summary>
        /// メッセージが受信された時に発行されるイベント。
        /// </summary>
        /// <param name="message">受信したメッセージ</param>
        /// <param name="parameter">受信した付加情報</param>
        public static void OnReceiveNotification(string message, IDictionary<string, string> parameter) {
            // The whole parameter dictionary goes to the data layer as received; the message
            // argument plays no part.
            PushNotificationDM.SetPushVoiceCondition(parameter);
        }
    }
}
