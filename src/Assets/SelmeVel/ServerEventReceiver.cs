/*
 * Handles server responses that fall outside ordinary results: a version check that may refresh
 * master data, maintenance and caution payloads sent as UTF-8 JSON objects, and a major-update
 * prompt. Payloads are parsed with MiniJSON, and user-facing text comes from the payload or from
 * embedded localized strings. Results go back through return values or through callbacks supplied
 * by the caller.
 */
using System;
using System.Collections.Generic;
using System.Text;
using SelmeVel;
using MiniJSON;
using Penguin;
using Penguin.DM;
using Penguin.DM.SelmeVelDM;
using Penguin.DM.Dbapi;
using UnityEngine;

namespace SelmeVel
{
    internal static class ServerEventReceiver {
        public static void OnReceive(List<object> response, Action callback) {
            // response[1] must be the server's master version string. The callback runs at once
            // only if both this version and the cached language code match. Otherwise
            // MasterData.Update receives the callback to run after the refresh.
            string text = (string)response[1];
            if (MasterData.MasterVersion == text && MasterData.LanguageCode == LocaleDM.GetLanguageCode()) {
                callback();
            } else {
                MasterData.Update(text, callback);
            }
        }

        /// <summary>
        /// Returns null when the body is not a JSON object. Otherwise it returns the message and
        /// the url joined by HttpSubject.Delimiter, with an empty url when the key is absent.
        /// </summary>
        public static string OnMaintenance(byte[] data) {
            Dictionary<string, object> dictionary = Json.Deserialize(Encoding.UTF8.GetString(data)) as Dictionary<string, object>;
            if (dictionary == null) {
                return null;
            }
            string text = string.Empty;
            if (dictionary.ContainsKey("url")) {
                text = (dictionary["url"] as string);
            }
            // Only this key is read. A missing or non-string value falls through to the embedded
            // default text.
            string language = "ja";
            if (dictionary.ContainsKey(language)) {
                string language2 = dictionary[language] as string;
                if (language2 != null) {
                    return string.Join(HttpSubject.Delimiter.ToString(), new string[]
                    {
                        language2,
                        text
                    });
                }
            }
            return string.Join(HttpSubject.Delimiter.ToString(), new string[]
            {
                GetDefaultMaintenanceText(),
                text
            });
        }

        public static void OnMajorUpdate(Action<string> callback) {
            callback("https://download.game.example/penguin_official.apk");
        }

        /// <summary>
        /// Returns true only when one of the two callbacks was invoked.
        /// </summary>
        public static bool OnCaution(byte[] data, Action<string> warningCallback, Action<string> banCallback) {
            Dictionary<string, object> dictionary = Json.Deserialize(Encoding.UTF8.GetString(data)) as Dictionary<string, object>;
            if (dictionary == null) {
                return false;
            }
            if (dictionary.ContainsKey("caution_type")) {
                // caution_type must hold a value that Enum.ToObject accepts. Any value other than
                // Ban or Warning returns false without calling a callback.
                CautionType cautionType = (CautionType)Enum.ToObject(typeof(CautionType), dictionary["caution_type"]);
                if (cautionType == CautionType.Ban) {
                    banCallback(GetDefaultCautionBanText());
                    return true;
                }
                if (cautionType == CautionType.Warning) {
                    warningCallback(GetDefaultCautionWarningText());
                    return true;
                }
                return false;
            } else {
                return false;
            }
        }

        private static string GetDefaultMaintenanceText() {
            return EmbeddedTextDM.GetEmbeddedText("ServerEventReceiver.GetDefaultMaintenanceText");
        }

        private static string GetDefaultCautionWarningText() {
            return EmbeddedTextDM.GetEmbeddedText("ServerEventReceiver.GetDefaultCautionWarningText");
        }

        private static string GetDefaultCautionBanText() {
            return EmbeddedTextDM.GetEmbeddedText("ServerEventReceiver.GetDefaultCautionBanText");
        }
    }
}
