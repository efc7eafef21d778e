/*
 * Shows one full-screen dialog shell that hosts a separately loaded content item. Each public Open
 * or SuspendOrOpen overload loads the shell prefab from AssetPath.FullScreenDialogPath, packs the
 * item path, parameter and callback into a Memory under three fixed keys, and passes it to Base.
 * OnCreate reads those keys back, instantiates the item prefab under itemContainer, links it to
 * this shell and its background, and then builds the title and back button from the item's flags.
 * The later lifecycle hooks forward to itemBase, which is only assigned in OnCreate, so they
 * depend on OnCreate having run first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Jackpot;
using Penguin;

using Jigbox.Components;
using Penguin.DM;
using Penguin.Extends;
using Penguin.Loader;
using static Penguin.Loader.PackageManager;

namespace Penguin.View.Common.Dialog
{
    /// <summary>
    /// Acts as a frame around a FullScreenDialogItemBase: the shell owns the title, the back button
    /// and the background, and the item supplies the content and the settings for them.
    /// </summary>
    public class FullScreenDialog : Base
    {
        #region Key
        /// <summary>
        /// バンドルパス
        /// </summary>
        private static readonly string DialogItemKey = "DialogItem";

        /// <summary>
        /// パラメーター
        /// </summary>
        private static readonly string DialogParameterKey = "DialogParameter";

        /// <summary>
        /// コールバック
        /// </summary>
        private static readonly string DialogCallbackKey = "Callback";
        #endregion

        #region 変数
        /// <summary>
        /// コンテンツクラス
        /// </summary>
        protected FullScreenDialogItemBase itemBase;

        /// <summary>
        /// タイトルタイル
        /// </summary>
        [SerializeField]
        private GameObject titleGO = null;

        /// <summary>
        /// シーンタイトルプレハブ
        /// </summary>
        [SerializeField]
        private SceneTitle sceneTitlePrefab = null;

        /// <summary>
        /// ダイアログタイトル
        /// </summary>
        [SerializeField]
        private LocalizedText titleText = null;

        /// <summary>
        /// アイテム親
        /// </summary>
        [SerializeField]
        private Transform itemContainer = null;

        /// <summary>
        /// 戻るボタン
        /// </summary>
        [SerializeField]
        private SimpleButton backButton = null;

        /// <summary>
        /// 背景
        /// </summary>
        [SerializeField]
        private BackgroundController background = null;

        /// <summary>
        /// シーンタイトルの実体
        /// </summary>
        private SceneTitle sceneTitle;
        #endregion

        #region 属性
        /// <summary>
        /// ボタンを押したときのコールバックイベント
        /// </summary>
        public Action<IMemory> Callback { get; private set; }

        /// <summary>
        /// Returning false turns off the base dialog's background blur for this shell, which has
        /// its own BackgroundController that LoadAssets either fills or disables.
        /// </summary>
        protected override bool BackgroundBlur
        {
            get { return false; }
        }
        #endregion

        #region メソッド
        /// <summary>
        /// ダイアログを開く(Pは引数)
        /// </summary>
        /// <param name="dialogItemPath">ダイアログコンテンツのパス</param>
        public static void Open(string dialogItemPath)
        {
            // Passes a new empty Memory, so the item's Setup gets an empty parameter set rather
            // than null when the caller gives none.
            Open(dialogItemPath, new Memory());
        }

        /// <summary>
        /// ダイアログを開く
        /// </summary>
        /// <param name="dialogItemPath">ダイアログコンテンツのパス</param>
        /// <param name="parameter">ダイアログに渡すパラメーター</param>
        public static void Open(string dialogItemPath, IMemory parameter)
        {
            // With a null callback, the Callback property ends up null after OnCreate; nothing in
            // this class calls Callback itself.
            Open(dialogItemPath, parameter, null);
        }

        /// <summary>
        /// ダイアログを開く
        /// </summary>
        /// <param name="dialogItemPath">ダイアログコンテンツのパス</param>
        /// <param name="callback">ボタンを押したときのコールバック</param>
        public static void Open(string dialogItemPath, Action<IMemory> callback)
        {
            Open(dialogItemPath, new Memory(), callback);
        }

        /// <summary>
        /// ダイアログを開く
        /// </summary>
        /// <param name="dialogItemPath">ダイアログコンテンツのパス</param>
        /// <param name="parameter">ダイアログに渡すパラメーター</param>
        /// <param name="callback">ボタンを押したときのコールバック</param>
        public static void Open(string dialogItemPath, IMemory parameter, Action<IMemory> callback)
        {
            // Every public Open overload ends here, with the standard shell prefab path filled in.
            Open(AssetPath.FullScreenDialogPath, dialogItemPath, parameter, callback);
        }

        /// <summary>
        /// ダイアログを開く(同種類が複数回開けられた瞬間、直近の1回だけが残る状態で起動する)
        /// </summary>
        /// <param name="dialogItemPath">ダイアログコンテンツのパス</param>
        public static void SuspendOrOpen(string dialogItemPath)
        {
            // These overloads mirror Open and differ only in ending at Base.SuspendOrOpen instead
            // of Base.Open.
            SuspendOrOpen(dialogItemPath, new Memory(), null);
        }

        /// <summary>
        /// ダイアログを開く(同種類が複数回開けられた瞬間、直近の1回だけが残る状態で起動する)
        /// </summary>
        /// <param name="dialogItemPath">ダイアログコンテンツのパス</param>
        /// <param name="parameter">ダイアログに渡すパラメーター</param>
        public static void SuspendOrOpen(string dialogItemPath, IMemory parameter)
        {
            SuspendOrOpen(dialogItemPath, parameter, null);
        }

        /// <summary>
        /// ダイアログを開く(同種類が複数回開けられた瞬間、直近の1回だけが残る状態で起動する)
        /// </summary>
        /// <param name="dialogItemPath">ダイアログコンテンツのパス</param>
        /// <param name="callback">ボタンを押したときのコールバック</param>
        public static void SuspendOrOpen(string dialogItemPath, Action<IMemory> callback)
        {
            SuspendOrOpen(dialogItemPath, new Memory(), callback);
        }

        /// <summary>
        /// ダイアログを開く(同種類が複数回開けられた瞬間、直近の1回だけが残る状態で起動する)
        /// </summary>
        /// <param name="dialogItemPath">ダイアログコンテンツのパス</param>
        /// <param name="parameter">ダイアログに渡すパラメーター</param>
        /// <param name="callback">ボタンを押したときのコールバック</param>
        public static void SuspendOrOpen(string dialogItemPath, IMemory parameter, Action<IMemory> callback)
        {
            // Every public SuspendOrOpen overload ends here, with the same standard shell prefab
            // path.
            SuspendOrOpen(AssetPath.FullScreenDialogPath, dialogItemPath, parameter, callback);
        }

        /// <summary>
        /// ダイアログの属性を元に、タイトルの設定を行う
        /// </summary>
        public void BuildCommonParts()
        {
            // Anchors from 0 to 1 with a zero sizeDelta make the dialog the same size as its
            // parent, whatever prefab layout it was created with.
            RectTransform myTransform = GetComponent<RectTransform>();
            myTransform.anchorMin = Vector2.zero;
            myTransform.anchorMax = Vector2.one;
            myTransform.pivot = Vector2.one * 0.5f;
            myTransform.sizeDelta = Vector2.zero;

            // When HasTitle is true, only one title style is active: this plain tile or the scene
            // title below. When HasTitle is false, neither is shown.
            titleGO.SetActive(itemBase.HasTitle && itemBase.IsSceneTitleStyle == false);
            // The text is set even while the plain tile is hidden.
            titleText.text = itemBase.Title;

            if (itemBase.HasTitle && itemBase.IsSceneTitleStyle)
            {
                // The scene title is created on first need and kept afterwards, so repeated calls
                // reuse one instance instead of stacking copies.
                if (sceneTitle == null)
                {
                    sceneTitle = Instantiate(sceneTitlePrefab);
                    // Passing false to SetParent keeps the prefab's local layout rather than its
                    // world position.
                    sceneTitle.transform.SetParent(transform, false);
                }
                sceneTitle.gameObject.SetActive(true);
                sceneTitle.SetTitle(itemBase.Title, itemBase.Description);
            }
            else if (sceneTitle != null)
            {
                // A scene title from an earlier call is hidden rather than destroyed, so it can be
                // shown again later.
                sceneTitle.gameObject.SetActive(false);
            }

            // The back button is hidden when the item has no back button, but its click handler
            // from OnAwake stays registered.
            backButton.gameObject.SetActive(itemBase.HasBackButton);
        }

        protected static void Open(string dialogPath, string dialogItemPath, IMemory dialogParameter, Action<IMemory> callback)
        {
            // The three keys set below must match the keys that OnCreate reads back.
            GameObject prefab = AssetLoader.Load<GameObject>(dialogPath);
            IMemory param = new Memory();
            param.Set(DialogItemKey, dialogItemPath);
            param.Set(DialogParameterKey, dialogParameter);
            param.Set(DialogCallbackKey, callback);

            Base.Open(prefab, param);
        }

        protected static void SuspendOrOpen(string dialogPath, string dialogItemPath, IMemory dialogParameter, Action<IMemory> callback)
        {
            GameObject prefab = AssetLoader.Load<GameObject>(dialogPath);
            IMemory param = new Memory();
            param.Set(DialogItemKey, dialogItemPath);
            param.Set(DialogParameterKey, dialogParameter);
            param.Set(DialogCallbackKey, callback);

            // Loads and packs the parameters the same way as Open; only the final Base call
            // differs.
            Base.SuspendOrOpen(prefab, param);
        }

        /// <summary>
        /// 初期生成
        /// </summary>
        protected sealed override void OnCreate()
        {
            // 渡ってきたパラメーターからダイアログ本体を渡して、作成を行う
            string path = Request.Parameters.Get<string>(DialogItemKey);
            // Reads the values stored under the keys by Open or SuspendOrOpen. The item parameter
            // is a fresh empty Memory when a convenience overload was used.
            IMemory parameter = Request.Parameters.Get<IMemory>(DialogParameterKey);
            Callback = Request.Parameters.Get<Action<IMemory>>(DialogCallbackKey);
            // The item prefab is loaded synchronously from the path the caller passed, then
            // instantiated under itemContainer.
            GameObject prefab = AssetLoader.Load<GameObject>(path);
            GameObject item = Instantiate(prefab);

            item.transform.SetParent(itemContainer, false);
            itemBase = item.GetComponent<FullScreenDialogItemBase>();
            // SetDialog comes before Setup, so the item already holds this shell and the
            // background when Setup runs.
            itemBase.SetDialog(this, this.background);
            // BuildCommonParts, called next, reads the item's title and back-button settings, so
            // it has to follow Setup.
            itemBase.Setup(parameter);

            // 共通パーツを追加・設定
            BuildCommonParts();
        }

        protected sealed override Penguin.AsyncRunner.ICompleter LoadDM()
        {
            // Data loading is left entirely to the item.
            return this.itemBase.LoadDM();
        }

        protected override Penguin.Loader.PackageManager.DownloadPackageOperation DownloadAssets()
        {
            // Asset downloading is also left to the item.
            return this.itemBase.DownloadAssets();
        }

        /// <summary>
        /// ロードが必要なAssetを読みこむ
        /// </summary>
        protected sealed override IAsyncOperation LoadAssets()
        {
            // Always includes the item's own asset load. A background load is added only when the
            // item names a theme.
            List<IAsyncOperation> operationList = new List<IAsyncOperation>();
            operationList.Add(this.itemBase.LoadAssets());
            BackgroundTheme theme = this.itemBase.BackgroundTheme;
            if (theme != null)
            {
                operationList.Add(this.background.LoadBackground(theme, (tex) =>
                {
                    // Applies the loaded texture to the background once the load finishes.
                    this.background.SetImage(tex);
                }));
            }
            else
            {
                // With no theme, the background is disabled and the combined operation holds only
                // the item's load.
                this.background.DisableController();
            }

            // The combined operation waits on one or two operations, depending on whether a theme
            // was set.
            return new MixedAsyncOperation(operationList.ToArray());
        }

        /// <summary>
        /// 再表示処理
        /// </summary>
        protected override void OnReactive()
        {
            // Reactivation is handled entirely by the item.
            itemBase.OnReactive();
        }

        /// <summary>
        /// オープン処理
        /// </summary>
        protected sealed override void OnOpen()
        {
            itemBase.OnOpen();
            // The open sound is deferred through Scheduler.DelayFrame instead of being played
            // directly inside OnOpen.
            Scheduler.DelayFrame(() =>
            {
                Sound.Instance.Play(this.itemBase.OnOpenSE);
            });
        }

        /// <summary>
        /// クローズ処理
        /// </summary>
        protected sealed override void OnClose()
        {
            // The close sound starts before the item's own close handling.
            Sound.Instance.Play(this.itemBase.OnCloseSE);
            itemBase.OnClose();
        }

        /// <summary>
        /// バックキー時のコールバック処理（継承先で自由に機能を書ける）
        /// </summary>
        protected sealed override void OnBackKey()
        {
            // 入力をブロックする設定の場合はなにもしない
            if (itemBase.BackKeyDisabled) { return; }
            // The hardware back key takes the same path as the on-screen back button, so both play
            // OnBackSE and call the item's OnBack.
            OnBack();
        }

        /// <summary>
        /// 戻るボタンのコールバック
        /// </summary>
        protected void OnBack()
        {
            // Plays the item's back sound, then lets the item decide what going back does.
            Sound.Instance.Play(itemBase.OnBackSE);
            itemBase.OnBack();
        }

        /// <summary>
        /// 起動時処理
        /// </summary>
        protected override void OnAwake()
        {
            // Registered once in OnAwake, so the button always calls OnBack, even while
            // BuildCommonParts has it hidden.
            backButton.AddEvent(InputEventType.OnClick, OnBack);
        }
        #endregion
    }
}
