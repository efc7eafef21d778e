/*
 * Requests a payment order for a product: it builds a request from the product id and payment way,
 * sends it through GetPayOrder, and passes the response or error to the caller's callbacks.
 */
using System;

using SelmeVel.Structure;
using SelmeVel.SVAPI;

using Penguin.DM;
using UnityEngine;


namespace SelmeVel
{
    /// <summary>
    /// 課金処理を行うクラスです。
    /// </summary>
    public static class Pay
    {
        public static void GetOrder(string productId, Penguin.DM.Dbapi.PayWay type, Action<GetPayOrderResponse> onSuceed, Action<CommonErrorResponse> onFailed)
        {
            var api = new GetPayOrder();
            var req = new GetPayOrderRequest(productId, type);

            // The lambdas only forward to the callbacks, so a null callback throws only when its
            // lambda runs.
            api.Send(req,
                (GetPayOrderResponse res) => { onSuceed(res); },
                (CommonErrorResponse err) => { onFailed(err); });
        }
    }
}
