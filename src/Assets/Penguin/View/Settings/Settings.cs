/*
 * Builds the settings menu screen: BindEntryPoint stores the entry point, wires every menu button
 * to open a dialog, load a scene or open the shop, sets the title and hides buttons that do not
 * apply. It must run before LoadAssets, which reads the stored entry point to load the background.
 * OnBindSuceed decides whether the account-link and verification buttons are shown, from the
 * user's platform value and verification flags. It runs once during binding and is also handed to
 * the shop, account-link and verification dialogs as a callback, so the menu can be refreshed
 * after those flows. OnLoad reports a score to the platform achievement service when the user is
 * signed in.
 */
using System;
using Jackpot;
using Jigbox.Components;
using Penguin.DM;
using Penguin.DM.Dbapi;
using Penguin.Extends;
using Penguin.Loader;
using Penguin.View.Common.Dialog;
using Penguin.View.Common;
using Penguin.View.Shop;
using Penguin.View.Title;
using UnityEngine;
using Avalon;

namespace Penguin.View.Settings
{
    /// <summary>
    /// 設定画面
    /// </summary>
    public class Settings : SubSceneBase
    {
        /// <summary>
        /// エントリーポイント
        /// </summary>
        private EntryPoint entryPoint;

        /// <summary>
        /// シーンタイトル
        /// </summary>
        [SerializeField]
        private SceneTitle sceneTitle;

        /// <summary>
        /// アルバムボタン
        /// </summary>
        [SerializeField]
        private SimpleButton albumButton;
        /// <summary>
        /// ショップボタン
        /// </summary>
        [SerializeField]
        private SimpleButton shopButton;
        /// <summary>
        /// メダルショップボタン
        /// </summary>
        [SerializeField]
        private SimpleButton medalShopButton;
        /// <summary>
        /// アイテムボタン
        /// </summary>
        [SerializeField]
        private SimpleButton itemButton;
        /// <summary>
        /// プロフボタン
        /// </summary>
        [SerializeField]
        private SimpleButton profileButton;
        /// <summary>
        /// ゲーム設定ボタン
        /// </summary>
        [SerializeField]
        private SimpleButton gameSettingsButton;
        /// <summary>
        /// ライブ設定ボタン
        /// </summary>
        [SerializeField]
        private SimpleButton liveSettingsButton;
        /// <summary>
        /// アカウント連携ボタン
        /// </summary>
        [SerializeField]
        private SimpleButton accountButton;
        /// <summary>
        /// お助けボタン
        /// </summary>
        [SerializeField]
        private SimpleButton helpButton;
        /// <summary>
        /// 関連サイトボタン
        /// </summary>
        [SerializeField]
        private SimpleButton sitesButton;
        /// <summary>
        /// お問い合わせボタン
        /// </summary>
        [SerializeField]
        private SimpleButton contactButton;
        /// <summary>
        /// 過去コインボタン、履歴
        /// </summary>
        [SerializeField]
        private SimpleButton historyButton;
        /// <summary>
        /// 言語変更ボタン
        /// </summary>
        [SerializeField]
        private SimpleButton languageButton;
        /// <summary>
        /// 確認可能・未確認
        /// </summary>
        [SerializeField]
        private SimpleButton userVerifyButton;
        /// <summary>
        /// ギフト交換ボタン
        /// </summary>
        [SerializeField]
        private SimpleButton giftExchangeButton;

        /// <inherit-doc/>
        public Settings()
        {
        }

        /// <summary>
        /// エントリーポイント設定
        /// </summary>
        /// <param name="e"><see cref="EntryPoint"/>を設定</param>
        public void BindEntryPoint(EntryPoint e)
        {
            // The stored entry point is read later by LoadAssets and copied onto the download
            // checker when the game settings button is pressed, so it must be set before either
            // runs.
            entryPoint = e;
            albumButton.AddEvent(InputEventType.OnClick, () =>
            {
                Transition.LoadScene(SceneInfo.Album);
            });

            shopButton.AddEvent(InputEventType.OnClick, () =>
            {
                // OnBindSuceed is passed as the last argument so the shop dialog can trigger a
                // refresh of the account and verification buttons.
                ShopDialog.Open(ProductCategory.Item, null, false, OnBindSuceed);
            });

            medalShopButton.AddEvent(InputEventType.OnClick, () =>
            {
                FullScreenDialog.Open(AssetPath.MedalShopDialogItemPath);
            });

            itemButton.AddEvent(InputEventType.OnClick, () =>
            {
                CommonDialog.Open(AssetPath.UserItemListDialogItemPath);
            });

            profileButton.AddEvent(InputEventType.OnClick, () =>
            {
                var parameter = UserDetailDialogItem.CreateParameter(UserDetailDM.GetUserId());
                FullScreenDialog.Open(AssetPath.UserDetailDialogItemPath, parameter);
            });

            gameSettingsButton.AddEvent(InputEventType.OnClick, () =>
            {
                // Assigned before the dialog opens, so the shared instance already holds this
                // screen's entry point when the dialog is created.
                CheckLightOrHeavyDownload.Instance.entryPoint = this.entryPoint;
                CommonDialog.Open(AssetPath.GameSettingsDialogItemPath);
            });

            liveSettingsButton.AddEvent(InputEventType.OnClick, () =>
            {
                CommonDialog.Open(AssetPath.LiveSettingsDialogItemPath);
            });

            accountButton.AddEvent(InputEventType.OnClick, () =>
            {
                var parameter = new Memory();
                // The cast gives the method group a concrete delegate type to store in the Memory
                // under the "OnBindSuceed" key.
                parameter.Set("OnBindSuceed", (Action)OnBindSuceed);
                CommonDialog.Open(AssetPath.BindAccountPanel, parameter);
            });

            helpButton.AddEvent(InputEventType.OnClick, () =>
            {
                CommonDialog.Open(AssetPath.HelpListDialogItemPath);
            });

            sitesButton.AddEvent(InputEventType.OnClick, () =>
            {
                CommonDialog.Open(AssetPath.RelatedSitesListDialogItemPath);
            });

            contactButton.AddEvent(InputEventType.OnClick, () =>
            {
                CommonDialog.Open(AssetPath.ContactDialogItemPath);
            });

            historyButton.AddEvent(InputEventType.OnClick, () =>
            {
                CommonDialog.Open(AssetPath.HistoryListDialogItemPath);
            });

            languageButton.AddEvent(InputEventType.OnClick, () =>
            {
                CommonDialog.Open(AssetPath.LanguageDialogItemPath);
            });

            userVerifyButton.AddEvent(InputEventType.OnClick, () =>
            {
                var parameter = new Memory();
                // Whether the verification panel may be closed comes from the shared verify flag,
                // and completion re-runs the button visibility check.
                parameter.Set("CanClose", SelmeVel.State.Inst.VerifyFlag.IsCloseFlag);
                parameter.Set("OnComplete", (Action)OnBindSuceed);
                CommonDialog.Open(AssetPath.UserIdVaildPanel, parameter);
            });

            giftExchangeButton.AddEvent(InputEventType.OnClick, () =>
            {
                CommonDialog.Open(AssetPath.RedeemCodePanel);
            });

            // Title and detail text both come from SettingsDM rather than from this component.
            sceneTitle.SetTitle(SettingsDM.GetSettingTitle(), SettingsDM.GetSettingDetail());

            var relatedSiteList = SettingsDM.GetRelatedSiteList();
            // An empty related-site list hides the button, so it cannot open an empty list dialog.
            if (relatedSiteList.Count <= 0)
            {
                sitesButton.gameObject.SetActive(false);
            }

            // Initial visibility pass; the same method runs again whenever a dialog calls it back.
            OnBindSuceed();

            // 暫定処置 言語設定なし
            languageButton.gameObject.SetActive(false);
        }

        /// <summary>
        /// 連携完了時
        /// </summary>
        private void OnBindSuceed()
        {
            // 連携忘れ確認
            if ((SelmeVel.UserKey.GetUserPlatForm() != null && SelmeVel.UserKey.GetUserPlatForm() > 0) || SelmeVel.State.Inst.VerifyFlag.IsLinked)
            {
                // The account counts as linked when the platform value is non-null and above 0, or
                // when IsLinked is set; for example, platform 2 hides the link button even if
                // IsLinked is false. The verify button shows only when verification is open and
                // not yet done.
                accountButton.gameObject.SetActive(false);
                userVerifyButton.gameObject.SetActive(SelmeVel.State.Inst.VerifyFlag.IsVerifyOpened && !SelmeVel.State.Inst.VerifyFlag.IsVerifyed);
            }
            else
            {
                // When the account is not linked, only the verify button is hidden, and the
                // account button keeps its current state. This method never re-shows the account
                // button, so once hidden it stays hidden.
                userVerifyButton.gameObject.SetActive(false);
            }

            //AVALON
            if (AvalonSupport.IsSupport)
            {
                // Runs after the link check, so Avalon support hides both buttons whatever the
                // link state.
                userVerifyButton.gameObject.SetActive(false);
                accountButton.gameObject.SetActive(false);
            }
        }

        /// <inheritdoc/>
         public override IAsyncOperation LoadAssets()
        {
            // The theme comes from SettingsDM, and the loaded texture is stored in BackgroundImage
            // through the callback. The returned operation lets the caller wait for loading to
            // finish, and entryPoint must already be bound.
            var backgroundTheme = SettingsDM.GetBackgroundImageAssetTheme();
            return entryPoint.GetBGController().LoadBackground(backgroundTheme, (tex) =>
            {
                this.BackgroundImage = tex;
            });
        }

        /// <inheritdoc/>
        public override void OnLoad()
        {
            // The score is reported only when signed in, and the completion callback is empty, so
            // the result is ignored.
            if (PlatformAchievementDM.IsSignedIn())
            {
                PlatformAchievementDM.ReportScore(() => { });
            }
        }
    }
}
