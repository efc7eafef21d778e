/*
 * Drives the status header: level with experience gauge, coin count, live point gauge with
 * remaining time, and an optional sale balloon. OnAwake wires both buttons to the shop dialog and
 * builds a map of notification handlers keyed by ObserveType. Each handler re-reads the user info
 * and redraws one part. OnStart does a full refresh, starts a repeating live point refresh and
 * registers with ViewObserver; OnFinish stops the schedule and unregisters. The update methods
 * read the cached userInfo, while live point values are fetched fresh on every update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Penguin.DM;
using Penguin.Extends;
using Penguin.View.Common.Dialog;
using Penguin.View.Shop;
using Jackpot;
using Jigbox.Components;
using Penguin.DM.Dbapi;
using UnityEngine;

namespace Penguin.View.Common
{
    public class UserStatus : ViewBase, IObservable
    {
        [SerializeField] private SimpleButton lpButton;
        [SerializeField] private SimpleButton coinButton;
        [SerializeField] private LocalizedText userLevelLabel;
        [SerializeField] private LocalizedText livePointLabel;
        [SerializeField] private LocalizedText userExpGuageLabel;
        [SerializeField] private LocalizedText livePointGuageLabel;
        [SerializeField] private GaugeImage expGuage;
        [SerializeField] private GaugeImage livePointGuage;
        [SerializeField] private LocalizedText coinLabel;
        [SerializeField] private GameObject salesBaloon;
        [SerializeField] private TextView salesText;

        /// <summary>
        /// Interval given to Scheduler.Schedule for the periodic live point refresh.
        /// </summary>
        private static readonly float SchedulerInterval = 1f;

        /// <summary>
        /// Null means no sale: the balloon is hidden and the coin button opens the VirtualMoney
        /// category.
        /// </summary>
        private HomeDM.SaleInfo saleInfo;

        /// <summary>
        /// Cached snapshot read by all three update methods; UpdateLivePointUI takes MaxLivePoint
        /// from it, so it must be loaded before the scheduler first fires.
        /// </summary>
        private UserInfoDM.UserInfo userInfo;

        private IScheduler scheduler;

        /// <summary>
        /// Handlers looked up by ObserveType; none of the three uses the bool? argument.
        /// </summary>
        private Dictionary<ObserveType, Action<bool?>> onNotified;

        public Dictionary<ObserveType, Action<bool?>> OnNotified
        {
            get { return onNotified; }
        }

        /// <summary>
        /// userInfo is fetched first because every update below reads it.
        /// </summary>
        public void UpdateStatusUI()
        {
            userInfo = UserInfoDM.GetUserInfo();
            UpdateLevelUI();
            UpdateSnsCoinUI();
            UpdateLivePointUI();
        }

        public void SetupSalesBaloon(HomeDM.SaleInfo info)
        {
            saleInfo = info;
            
            if (info == null)
            {
                salesBaloon.SetActive(false);
                return;
            }

            salesText.Text = info.Message;
            salesBaloon.SetActive(true);
        }

        protected override void OnAwake()
        {
            lpButton.AddEvent(InputEventType.OnClick, () =>
            {
                ShopDialog.Open(ProductCategory.LivePoint, null, false, null);
            });

            coinButton.AddEvent(InputEventType.OnClick, () =>
            {
                // The category is chosen at click time, so a later SetupSalesBaloon call changes
                // where the coin button leads.
                ShopDialog.Open(saleInfo != null ? saleInfo.Category : ProductCategory.VirtualMoney, null, false, null);
            });

            onNotified = new Dictionary<ObserveType, Action<bool?>>();

            onNotified.Add(ObserveType.UserLevel, increased =>
            {
                userInfo = UserInfoDM.GetUserInfo();
                UpdateLevelUI();
            });

            onNotified.Add(ObserveType.SnsCoin, increased =>
            {
                userInfo = UserInfoDM.GetUserInfo();
                UpdateSnsCoinUI();
            });

            onNotified.Add(ObserveType.LivePoint, increased =>
            {
                userInfo = UserInfoDM.GetUserInfo();
                UpdateLivePointUI();
            });
        }

        protected override void OnStart()
        {
            UpdateStatusUI();

            // Started only after UpdateStatusUI has filled userInfo, which the scheduled callback
            // reads.
            scheduler = Scheduler.Schedule(SchedulerInterval, UpdateLivePointUI);

            SingletonMonoBehaviour<ViewObserver>.Instance.Register(this);
        }

        protected override void OnFinish()
        {
            // Null when OnStart never ran, so Finish is skipped in that case.
            if (scheduler != null)
            {
                scheduler.Finish();
            }

            SingletonMonoBehaviour<ViewObserver>.Instance.UnRegister(this);
        }

        private void UpdateLevelUI()
        {
            userLevelLabel.text = userInfo.Level.ToString();
            userExpGuageLabel.text = userInfo.GaugeText;
            expGuage.Value = userInfo.GuageValue;
            // Also refreshes the live point display, whose maximum comes from the same userInfo
            // snapshot.
            UpdateLivePointUI();
        }

        private void UpdateSnsCoinUI()
        {
            coinLabel.text = userInfo.SnsCoinAmount.ToString();
        }

        private void UpdateLivePointUI()
        {
            var livePoint = UserInfoDM.GetLivePoint();

            livePointLabel.text = livePoint.LivePointRemainingTime;
            // The gauge ratio is capped at 1. For example, 50 of a maximum of 100 gives 0.5, and
            // 150 of 100 gives 1.
            livePointGuage.Value = Mathf.Min(livePoint.LivePoint / (float) userInfo.MaxLivePoint, 1f);
            // Localized label formatted with the current and maximum live point.
            livePointGuageLabel.text = LocaleDM.GetText("common", "ui_View_Common_UserStatus_UserStatus_2", livePoint.LivePoint, userInfo.MaxLivePoint);
        }
    }
}
