/*
 * Sets up push notifications in two guarded steps and records received notification types in local
 * storage. InitializeFirebase must finish first, because it stores whether Firebase is available.
 * Initialize turns on analytics and messaging only when that flag is set. Each step runs at most
 * once per process because of static flags, though repeated InitializeFirebase calls still invoke
 * their callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Penguin.DM.Dbapi;
using SelmeVel;

namespace Penguin.DM.SelmeVelDM
{
    /// <summary>
    /// プッシュ通知の DM
    /// </summary>
    public static class PushNotificationDM
    {
        static readonly string PushNotificationTypeParamName = "push_notification_type";
        static readonly string PushNotificationAtParamName = "push_notification_at";

        static bool isFirstPassInitialized = false;
        static bool isSecondPassInitialized = false;
        static bool isFirebaseAvailable = false;

        /// <summary>
        /// Firebase の初期化（初回）
        /// </summary>
        /// <param name="callback">FirebaseApp の初期化が完了した（もしくは失敗した）時に実行されるコールバック</param>
        public static void InitializeFirebase(Action callback)
        {
            // A repeat call runs the callback at once, even if the first initialization has not
            // reported back yet.
            if (isFirstPassInitialized)
            {
                callback();
                return;
            }

            // The flag is set before the asynchronous call, so a second call made during
            // initialization cannot start another one.
            isFirstPassInitialized = true;

            PushNotification.InitializeFirebase((available) =>
            {
                isFirebaseAvailable = available;
                callback();
            });
        }

        /// <summary>
        /// Firebase の初期化（2回目）
        /// </summary>
        public static void Initialize()
        {
            if (isSecondPassInitialized)
            {
                return;
            }

            // The flag is set even when Firebase is unavailable. Calling this before the first
            // pass reports availability therefore leaves messaging off for the process.
            isSecondPassInitialized = true;

            if (isFirebaseAvailable)
            {
                PushNotification.SetAnalyticsCollectionEnabled(true);
                PushNotification.InitializeFirebaseMessaging();
            }
        }

        /// <summary>
        /// 渡された通知情報に応じて、ボイスの再生条件を更新する
        /// </summary>
        /// <param name="parameter">通知情報</param>
        public static void SetPushVoiceCondition(IDictionary<string, string> parameter){
            if(parameter == null || !parameter.ContainsKey(PushNotificationTypeParamName)){
                return;
            }
            // The type string must name an enum member exactly, or Enum.Parse throws.
            switch((PushNotificationType)Enum.Parse(typeof(PushNotificationType), parameter[PushNotificationTypeParamName])){
                // Birthday is recognised but changes nothing.
                case PushNotificationType.Birthday:
                    break;
                case PushNotificationType.Comeback:
                    // Comeback needs the push_notification_at entry, and a missing entry makes the
                    // indexer throw.
                    PeLocalStorage.PushNotificationAtKey = parameter[PushNotificationAtParamName];
                    PeLocalStorage.IsReceivedComebackPushKey = 1;
                    break;
                case PushNotificationType.PlayMemorial:
                    PeLocalStorage.IsReceivedPlayMemorialPushKey = 1;
                    break;
                case PushNotificationType.Anniversary:
                    PeLocalStorage.IsReceivedAnniversaryPushKey = 1;
                    break;
                case PushNotificationType.Event:
                    PeLocalStorage.IsReceivedEvnetPushKey = 1;
                    break;
                // This is reached when a numeric string parses to an undefined enum value.
                default:
                    throw new System.NotImplementedException("Unknown Target PushNotificationType.");
            }
        }
    }
}
