/*
 * Drives the home sub-scene: it wires the menus, banner, balloon, mission panel and idol-touch
 * buttons to the entry point, loads home data, and supplies the popups shown on arrival.
 * BindEntryPoint must run before TransitionAssetPath or the buttons are used, because both read
 * the stored entry point. LoadDM chains its data fetches through a shared queue of actions, and
 * each step starts the next one. The appeal-notice queue is shared state: Setup creates it only
 * when home is entered from the title, LoadDM fills it, and CheckAppealNoticesAndShowPopups drains
 * it and then sets it back to null.
 */
using Jigbox.Components;
using Jigbox.Delegatable;
using Penguin.DM;
using Penguin.Extends;
using Penguin.View.Common.Dialog;
using Penguin.View.Common.Menu;
using Penguin.View.Home;
using Penguin.View.Notice;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Penguin.View.Home
{
    public class Home : SubSceneBase
    {
        /// <summary>
        /// Set by BindEntryPoint; TransitionAssetPath and the button handlers read it through this
        /// field or the captured parameter.
        /// </summary>
        private EntryPoint entryPoint;

        [SerializeField]
        private GlobalMenu globalMenu;
        [SerializeField]
        private SubMenu subMenuView;
        [SerializeField]
        private Balloon balloonView;
        [SerializeField]
        private Banner bannerView;
        [SerializeField]
        private SimpleButton idolTouchButton;
        [SerializeField]
        private SimpleButton idolTouchZoomButton;
        [SerializeField]
        private MissionInfo missionInfo;
        [SerializeField]
        private ShopIcon shopIcon;
        [SerializeField]
        private Common.UserStatus userStatus;

        // HACK:
        // ホームに戻って来た時にアピール通知がなければpopupが閉じたときにpushする機能無いので、
        // DM更新しないようにする。
        // ホーム画面に遷移するときのパラメータを使用して判断する
        Queue<Penguin.DM.NoticeDM.AppealNotice> appealNotice;

        /// <summary>
        /// Keeps the base transition when the sub-scene being left is the zoomed idol-touch or
        /// mission screen, and uses the clear-fade path for every other sub-scene.
        /// </summary>
        public override string TransitionAssetPath
        {
            get
            {
                SubSceneBase subScene = entryPoint.SubSceneController.GetActiveSubScene();

                if (subScene.name == SubSceneInfo.IdolTouchZoom.SubSceneName || subScene.name == SubSceneInfo.Mission.SubSceneName)
                {
                    return base.TransitionAssetPath;
                }
                else
                {
                    return AssetPath.ClearFadeTransitionPath;
                }

            }
        }

        public void BindEntryPoint(EntryPoint e)
        {
            entryPoint = e;
            // The child views get the same entry point so that they can start sub-scene loads
            // themselves.
            balloonView.BindEntryPoint(entryPoint);
            bannerView.BindEntryPoint(entryPoint);
            missionInfo.BindEntryPoint(entryPoint);
            idolTouchButton.AddEvent(InputEventType.OnClick, delegate () { e.LoadSubScene(new SubScene(SubSceneInfo.IdolTouch)); });
            idolTouchZoomButton.AddEvent(InputEventType.OnClick, delegate () { e.LoadSubScene(new SubScene(SubSceneInfo.IdolTouchZoom)); });
            // Clears the entry point's current voice value each time home is bound.
            entryPoint.Live2dVoice.Value = string.Empty;
        }

        /// <summary>
        /// Returns three tasks in this order: appeal popups, info trigger, data-link prompt. Each
        /// task takes a completion action and must invoke it once its popup flow ends.
        /// </summary>
        public Action<Action>[] GetSequentialAsyncTasks()
        {
            Action<Action>[] actions =
            {
                CheckAppealNoticesAndShowPopups,
                CheckInfoTrigger,
                CheckDataLinkAndShowPopup,
            };
            return actions;
        }

        public override void OnLoad()
        {
            // The sub-menu's callback refreshes the notification counts with no follow-up action.
            subMenuView.Setup(() => RefreshNotifications(null));
            missionInfo.Setup();
            balloonView.Setup();
        }

        public override void Setup(object param)
        {
            // フラグの初期化
            bool IsEnterFromTitle = false;

            // シーンパラメータ取得
            var sceneParam = Transition.GetSceneParam(SceneInfo.Home) as Jackpot.Memory;

            // シーンパラメータが実装されていればフラグ更新
            if (sceneParam != null && sceneParam.Contains(EntryPoint.IsEnterFromTitleKey))
            {
                // The flag is read once and then written back as false, so a later return to home
                // from another screen does not reset the appeal notices again.
                IsEnterFromTitle = sceneParam.Get<bool>(EntryPoint.IsEnterFromTitleKey);

                // 通知に移るごとに処理を行わないようにフラグを初期化
                sceneParam.Set<bool>(EntryPoint.IsEnterFromTitleKey, false);
            }

            // 更新しない時にはローカルのパラメータを初期化
            if (IsEnterFromTitle)
            {
                // 運営記載の記録消失
                appealNotice = new Queue<NoticeDM.AppealNotice>();

            }
            userStatus.SetupSalesBaloon(HomeDM.GetSaleInfo());

            HomeDM.SetFirstVisit();
        }

        public override Penguin.AsyncRunner.ICompleter LoadDM()
        {
            return new Penguin.AsyncRunner.Completer((Action complete) =>
            {
                // Each queued step ends by dequeuing and running the next one. With notices
                // enabled the queue starts as fetch, refresh, complete: fetch runs first, its
                // callback runs refresh, and refresh hands complete to RefreshNotifications as its
                // callback.
                Queue<Action> queue = new Queue<Action>();

                // 更新しない時

                // 運営記載の記録消失
                if (appealNotice != null)
                {
                    queue.Enqueue(delegate ()
                    {
                        NoticeDM.FetchAppealNotice(delegate (IList<NoticeDM.AppealNotice> appealNotices)
                        {
                            foreach (var item in appealNotices)
                            {
                                appealNotice.Enqueue(item);
                            }
                            // Continues to the refresh step only after the fetched notices have
                            // been appended.
                            queue.Dequeue().NullSafeInvoke();

                        });
                    });
                }

                queue.Enqueue(delegate ()
                {
                    // Dequeuing here removes the final complete action and passes it in, so
                    // completion waits for the notification refresh.
                    RefreshNotifications(queue.Dequeue());
                });

                queue.Enqueue(complete);
                queue.Dequeue().NullSafeInvoke();
            });
        }

        /// <summary>
        /// 通知を更新する
        /// </summary>
        public void RefreshNotifications(Action callback)
        {
            HomeDM.FetchTopNotifications(
                    (List<HomeDM.Banner> banners, int presentCount, int noticeCount, int friendApprovalCount, HomeDM.ShopIcon sitpIcon, bool godGachaTutorialAvailable, bool isAppReviewInfoView) =>
                    {
                        bannerView.SetupBanners(banners);
                        subMenuView.UpdateCount(presentCount, noticeCount, friendApprovalCount);
                        shopIcon.Setup(sitpIcon);
                        globalMenu.UpdateButtonUI();
                        // The callback runs only after billing resume reports back, inside the
                        // success handler; the error path gets the asset-update dialog handler
                        // instead.
                        HomeDM.BillingResume(() =>
                        {
                            callback.NullSafeInvoke();
                        });
                    },
                    SystemMessageDialog.NeedUpdateAssetError
            );
        }

        /// <summary>
        /// アピールの通知をチェックして、ポップアップを表示する
        /// </summary>
        /// <param name="complete"></param>
        private void CheckAppealNoticesAndShowPopups(Action complete)
        {
            // アピール通知はブロック解除時に一度だけ表示
            if (appealNotice == null || appealNotice.Count <= 0)
            {
                complete.Invoke();
                return;
            }

            // Shows one notice per dialog, and closing it re-enters this method for the next one.
            // For example, with two notices: A is shown and one remains; closing A shows B and the
            // queue becomes null; closing B reaches the empty check and completes.
            FullScreenDialog.Open(
                AssetPath.NoticeAppealDialogItemPath,
                NoticeAppealDialogItem.CreateDialogParameter(appealNotice.Dequeue()),
                delegate (Jackpot.IMemory param)
                {
                    CheckAppealNoticesAndShowPopups(complete);
                });

            // すべての通知が処理が終わったらnullに
            if (appealNotice.Count == 0)
            {
                appealNotice = null;
            }
        }

        /// <summary>
        /// データ引き継ぎのポップアップ表示チェック
        /// </summary>
        /// <param name="complete"></param>
        private void CheckDataLinkAndShowPopup(Action complete)
        {
            if (!HomeDM.IsRecommendDataLink())
            {
                complete.Invoke();
                return;
            }

            CommonDialogItemBase.CustomDialogParameter confirm = new CommonDialogItemBase.CustomDialogParameter();
            confirm.YesButtonText = Penguin.DM.LocaleDM.GetText("home", "ui_View_Home_Home_4");
            confirm.NoButtonText = Penguin.DM.LocaleDM.GetText("home", "ui_View_Home_Home_5");
            MessageDialog.Open(
                Penguin.DM.LocaleDM.GetText("home", "ui_View_Home_Home_2"),
                string.Format(Penguin.DM.LocaleDM.GetText("home", "ui_View_Home_Home_3"), Penguin.DM.Dbapi.Constant.DataLinkOuterServiceReward),
                confirm,
                CommonDialog.DialogAttribute.YesButton | CommonDialog.DialogAttribute.NoButton,
                delegate (CommonDialog.ButtonType t, Jackpot.IMemory p)
                {
                    // No.
                    if (t == CommonDialog.ButtonType.No)
                    {
                        // Any button type other than No or Yes leaves complete uninvoked.
                        complete.Invoke();
                    }
                    // Yes.
                    if (t == CommonDialog.ButtonType.Yes)
                    {
                        // BindAccountPanelにOnCompleteを渡す
                        Jackpot.Memory memory = new Jackpot.Memory();
                        memory.Set("OnComplete", complete);
                        // On Yes the account-bind panel receives complete and is responsible for
                        // continuing the sequence.
                        CommonDialog.Open(AssetPath.BindAccountPanel, memory);
                    }
                }
            );
        }
        /// <summary>
        /// 情報トリガーをチェックして、ポップアップを表示する
        /// </summary>
        /// <param name="complete"></param>
        private void CheckInfoTrigger(Action complete)
        {
            // Hands complete to the info-trigger data layer for the home scene, which decides when
            // to continue.
            DM.InfoTriggerDM.PushInfoTrigger(SubSceneInfo.Home.SceneName, SubSceneInfo.Home.SubSceneName, complete);
        }
    }
}
