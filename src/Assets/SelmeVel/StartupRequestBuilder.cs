/*
 * Builds a StartupRequest from the caller's mask and the device id returned by ReyunService, then
 * hands it to the callback synchronously.
 */
using System;
using Penguin.DM;
using ReyunUtil;
using SelmeVel.Structure;

namespace SelmeVel
{
    public static class StartupRequestBuilder
    {
        public static void Create(string startupMask, Action<StartupRequest> callback)
        {
            callback(new StartupRequest(startupMask, StartupRequestBuilder.GetDeviceUDID()));
        }
        public static string GetDeviceUDID() {
            return ReyunService.getReyunid();
        }
    }
}
