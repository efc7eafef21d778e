/*
 * Sends the device's operating system and model for a user id to CollectUserSetup, under a
 * temporary session key.
 */
using SelmeVel.SVAPI;
using SelmeVel.Structure;
using UnityEngine;

namespace SelmeVel
{
    /// <summary>
    /// ログ機能向けラップ
    /// </summary>
    static public class Statistics
    {
        /// <summary>
        /// UserSetupの情報を送る
        /// </summary>
        /// <param name="uid">UID</param>
        static public void CollectUserSetup(string uid)
        {
            // Config.StartupKey is set only for the work inside this delegate.
            DMHttpApi.SetTemporarySessionKey(Config.StartupKey, delegate (System.Action undo) {
                CollectUserSetupRequest req = new CollectUserSetupRequest(uid);
                req.OperatingSystem = SystemInfo.operatingSystem;
                req.DeviceModel = SystemInfo.deviceModel;

                // undo is deferred to the response handler, so the temporary key stays in place
                // until CollectUserSetup replies.
                new CollectUserSetup().Send(req, (CollectUserSetupResponse res) => {
                    undo();
                });
            });
        }
    }
}
