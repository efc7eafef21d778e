/*
 * A dialog that shows one product's name and price and lets the user pick one of six payment
 * methods. It then requests an order and passes that order to a pay call. Setup reads the product
 * and a refresh callback from the parameter memory and wires every button. OnPayAct keeps the
 * selection marker on only the clicked button and records currentPayType. OnClickSure turns
 * currentPayType into a PayWay through GetPayWay for the order request, and into a string through
 * GetPayWayStr for the pay call. isInOrder blocks a second order request while one is pending, and
 * every pay result closes the panel before a message reports success, cancel or failure.
 */
using System.Collections.Generic;
using UnityEngine;
using Penguin.View.Common;
using Penguin.View.Common.Dialog;
using UnityEngine.UI;
using Penguin.DM;
using static Penguin.DM.PayDM;
using static Penguin.DM.ShopDM;
using Penguin.Extends;
using Dbapi = Penguin.DM.Dbapi;
using Avalon;

namespace Penguin.View.Shop
{
    public class PrePayPanel:CommonDialogItemBase
    {
        [SerializeField]
        private SimpleButton SureBtn;
        [SerializeField]
        private SimpleButton CancelBtn;
        [SerializeField]
        private SimpleButton WeixinPayBtn;

        [SerializeField]
        private SimpleButton AlipayBtn;

        [SerializeField]
        private SimpleButton BaiduPay;

        [SerializeField]
        private SimpleButton JdPay;

        [SerializeField]
        private SimpleButton YlPay;

        [SerializeField]
        private SimpleButton YbPay;

        [SerializeField]
        private Text ItemName;

        [SerializeField]
        private Text ItemPrice;        

        [SerializeField]
        private ScrollRect scroll;

        /// <summary>
        /// Product set in Setup; its Id goes into the order request, and its Name and IntPrice are
        /// what the panel displays.
        /// </summary>
        private ShopProduct shopItem;

        /// <summary>
        /// Choice in the UI only; Baidu, JD, YingLian and YiBao all map to the same Shengpay way
        /// and "shengpay" string below.
        /// </summary>
        private enum PayType
        {
            Wexin,
            Alipay,
            Baidu,
            JD,
            YingLian,  
            YiBao
        }

        /// <summary>
        /// Defaults to Wexin to match the marker Setup turns on, so pressing Sure without picking a
        /// method pays with Wexin.
        /// </summary>
        private PayType currentPayType = PayType.Wexin;

        /// <summary>
        /// Set when Sure is pressed and cleared as soon as GetOrder answers, on success or error;
        /// it is cleared before CallPay, so it guards only the order request.
        /// </summary>
        private bool isInOrder = false;

        /// <summary>
        /// Run when the user dismisses the success message; it may be null, which is why
        /// NullSafeInvoke is used.
        /// </summary>
        System.Action refreshCallBack;

        public override void Setup(Jackpot.IMemory parameter)
        {
            // The parameter memory must hold the product under "item" and the callback under
            // "refresh".
            shopItem = parameter.Get<ShopProduct>("item");
            refreshCallBack = parameter.Get<System.Action>("refresh");

            ItemName.text = shopItem.Name;
            ItemPrice.text = ("￥" + shopItem.IntPrice);

            


            SureBtn.AddEvent(Jigbox.Components.InputEventType.OnClick, new Jigbox.Delegatable.DelegatableObject.Callback(OnClickSure));

            CancelBtn.AddEvent(Jigbox.Components.InputEventType.OnClick, new Jigbox.Delegatable.DelegatableObject.Callback(OnCancel));


            // Each lambda passes its own PayType and fetches the button's PrePayCell at click
            // time.
            WeixinPayBtn.AddEvent(Jigbox.Components.InputEventType.OnClick, () => OnPayAct(PayType.Wexin,WeixinPayBtn.GetComponent<PrePayCell>()));

            AlipayBtn.AddEvent(Jigbox.Components.InputEventType.OnClick, () => OnPayAct(PayType.Alipay,AlipayBtn.GetComponent<PrePayCell>()));

            BaiduPay.AddEvent(Jigbox.Components.InputEventType.OnClick, () => OnPayAct(PayType.Baidu,BaiduPay.GetComponent<PrePayCell>()));

            JdPay.AddEvent(Jigbox.Components.InputEventType.OnClick, () => OnPayAct(PayType.JD,JdPay.GetComponent<PrePayCell>()));

            YbPay.AddEvent(Jigbox.Components.InputEventType.OnClick, () => OnPayAct(PayType.YiBao, YbPay.GetComponent<PrePayCell>()));

            YlPay.AddEvent(Jigbox.Components.InputEventType.OnClick, () => OnPayAct(PayType.YingLian, YlPay.GetComponent<PrePayCell>()));

            // The initial marker is on Wexin, in line with the default currentPayType.
            WeixinPayBtn.GetComponent<PrePayCell>().SelectedCell.SetActive(true);
            AlipayBtn.GetComponent<PrePayCell>().SelectedCell.SetActive(false);

        }

        /// <summary>
        /// Acts as a radio group: all six markers are turned off first and then only the clicked
        /// one is turned on, so exactly one stays lit after any click.
        /// </summary>
        void OnPayAct(PayType t,PrePayCell radioBtn)
        {
            Debug.Log(t.ToString());
            WeixinPayBtn.GetComponent<PrePayCell>().SelectedCell.SetActive(false);
            AlipayBtn.GetComponent<PrePayCell>().SelectedCell.SetActive(false);
            BaiduPay.GetComponent<PrePayCell>().SelectedCell.SetActive(false);
            JdPay.GetComponent<PrePayCell>().SelectedCell.SetActive(false);
            YlPay.GetComponent<PrePayCell>().SelectedCell.SetActive(false);
            YbPay.GetComponent<PrePayCell>().SelectedCell.SetActive(false);

            radioBtn.SelectedCell.SetActive(true);
            currentPayType = t;

        }

        public override void OnClose()
        {
            
        }

        private void OnCancel()
        {
            // Used both by the Cancel button and after every pay result.
            DialogBase.Close();
        }

        public override void OnOpen()
        {
            base.OnOpen();
        }


        void OnClickSure()
        {
            if (isInOrder) {
                return;
            }
            
            isInOrder = true;

            // The product id is sent as a string, together with the PayWay mapped from the current
            // selection.
            PayDM.GetOrder(shopItem.Id.ToString(), GetPayWay(), (orderId, extension) =>
            {
                isInOrder = false;

                AvalonSupport.Instance.CallPay(GetPayWayStr(), orderId, extension, (isSuc, result) =>
                {
                    // The panel closes on every pay result, whether it succeeded or not, before
                    // any message dialog opens.
                    OnCancel();

                    if (isSuc) {
                        MessageDialog.Open(LocaleDM.GetText("shop", "m_shop_buy"), (type, m) =>
                            {
                                refreshCallBack.NullSafeInvoke();
                            });

                        // Gold is refreshed through RunMethodMuplie, which is given a new list
                        // copied from ThirdPlatformSupport.TimeDurion.
                        ThirdPlatformSupport.Instance.RunMethodMuplie(() =>
                        {
                            HomeDM.RefreshGold();
                        },new List<int>(ThirdPlatformSupport.TimeDurion));

                    } else {
                        // A result of exactly "cancel" gets its own message; any other failure
                        // shows the general failure text.
                        if (result == "cancel") {
                            MessageDialog.Open(LocaleDM.GetText("shop", "ui_View_Shop_ShopItem_3")); 
                            
                        } else{
                            MessageDialog.Open(LocaleDM.GetText("shop", "ui_View_Shop_ShopItem_2"));  
                        }
                       
                    }                  

                });

            
            }, err_text =>
            {
                // On an order error only the flag is reset, so the panel stays open and Sure can
                // be pressed again.
                isInOrder = false;
            });
        }

        /// <summary>
        /// Alipay maps to Alipay, Wexin to Wechatpay, and the other four fall through to Shengpay;
        /// the final return covers a value outside the enum.
        /// </summary>
        Dbapi.PayWay GetPayWay()
        {
            switch (currentPayType) {

                case PayType.Alipay:
                    return  Dbapi.PayWay.Alipay  ;

                case PayType.Wexin:
                    return Dbapi.PayWay.Wechatpay;
                case PayType.Baidu:

                case PayType.JD:

                case PayType.YingLian:

                case PayType.YiBao:

                    return Dbapi.PayWay.Shengpay;
                                
            }
            return Dbapi.PayWay.Wechatpay;
        }

        /// <summary>
        /// Mirrors GetPayWay. The order is created with one mapping and paid with the other, so
        /// both switches must change together.
        /// </summary>
        string GetPayWayStr()
        {
            switch (currentPayType) {

                case PayType.Alipay:
                    return   "alipay";

                case PayType.Wexin:
                    return"wechatpay";
                case PayType.Baidu:

                case PayType.JD:

                case PayType.YingLian:

                case PayType.YiBao:

                    return "shengpay";

            }
            return "wechatpay";
        }
    }

   
}
