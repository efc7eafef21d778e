/*
 * Requests a payment order through Pay.GetOrder and reduces its typed responses to plain strings
 * for the caller's callbacks.
 */
using System;
using SelmeVel;
using SelmeVel.Structure;
using Penguin.DM.Dbapi;

namespace Penguin.DM {
    public static class PayDM {
        public static void GetOrder(string productId, PayWay type, Action<string, string> onResult, Action<string> onFaild) {
            Pay.GetOrder(productId, type, (GetPayOrderResponse res) => {
                onResult(res.OrderId, res.Extension);
            }, (CommonErrorResponse err) => {
                // Failures reach the caller only as the error's ToString text.
                onFaild(err.ToString());
            });
        }
    }
}
