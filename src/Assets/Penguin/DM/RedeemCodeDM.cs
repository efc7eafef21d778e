/*
 * Sends a redeem code to the server. On success it passes the granted item list to the success
 * callback, and on failure it passes only the error code to the failure callback.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using SelmeVel;
using SelmeVel.SVAPI;
using Penguin.DM.Dbapi;
using Penguin.DM.SelmeVelDM;

namespace Penguin.DM {
    public static class RedeemCodeDM {
        public static void ExchangeRedeemCode(string code, Action<List<SelmeVel.Structure.Item>> suceed, Action<ErrorCode> failed) {
            new RedeemCodeExchange().Send(
                new SelmeVel.Structure.RedeemCodeExchangeRequest(code),
                (res) => {
                    suceed(res.ItemList);
                },
                (err) => {
                    failed(err.ErrorCode);
                }
            );
        }
    }
}
