/*
 * Shows one album card at a time from the filtered and sorted album list in a full-screen dialog,
 * with paging, zoom, and per-card switches for an alternate shot and the card frame.
 * CreateParameter packs the card to open with, and Setup loads the list and finds that card's
 * position. LoadAssets reads that list and position, so it depends on Setup having run first.
 * OnOpen resets the switches and draws the card through UpdateAlbumCard. The index field is the
 * shared state: paging moves it cyclically, and two dictionaries remember the switch choices for
 * each index while the dialog lives.
 */
using System.Collections.Generic;
using System.Linq;
using Jackpot;
using Jigbox.Components;
using Jigbox.Delegatable;
using Penguin.DM;
using static Penguin.DM.AlbumDM;
using Penguin.DM.Dbapi;
using Penguin.Extends;
using Penguin.Loader;
using Penguin.View.Common;
using Penguin.View.Common.Card;
using Penguin.View.Common.Dialog;
using UnityEngine;

namespace Penguin.View.Album
{
    using Card = Penguin.View.Common.Card.Card;

    public class AlbumDetailDialogItem
        : FullScreenDialogItemBase
    {
        private EntryPoint entryPoint;

        /// <summary>
        /// Key under which CreateParameter stores the card and Setup reads it back.
        /// </summary>
        private static readonly string AlbumCardKey = "AlbumCardKey";

        /// <summary>
        /// パラメータの作成
        /// </summary>
        /// <param name="card">表示するカード</param>
        public static IMemory CreateParameter(AlbumCard card)
        {
            var param = new Memory();
            param.Set<AlbumCard>(AlbumCardKey, card);
            return param;
        }

        //--------
        // Unity Member
        [SerializeField]
        private Transform cardContainer;
        [SerializeField]
        private RectTransform userStatusContainer;
        [SerializeField]
        private RectTransform sceneTitleContainer;

        [SerializeField]
        private ImageZoom zoom;
        [SerializeField]
        private CardInfo cardInfo;

        [SerializeField]
        private LocalizedText pageLabel;

        [SerializeField]
        private SimpleButton leftButton;
        [SerializeField]
        private SimpleButton rightButton;
        [SerializeField]
        private ToggleSwitch anotherShotSwitchButton;
        [SerializeField]
        private BasicButton anotherShotButton;
        [SerializeField]
        private ToggleSwitch cardFrameSwitchButton;
        [SerializeField]
        private GameObject userStatusPrefab;
        [SerializeField]
        private GameObject sceneTitlePrefab;

        [SerializeField]
        private BackgroundController backgroundController;
        //--------

        /// <summary>
        /// カードのデータリスト
        /// </summary>
        private IList<AlbumDM.AlbumCard> cardValueObjects;

        /// <summary>
        /// カードクラス
        /// </summary>
        private Card card;

        /// <summary>
        /// 選択されたカードのインデックス
        /// </summary>
        private int index;

        private bool isZoom;

        /// <summary>
        /// HasBackButton reports true only in Default, so the back button is hidden while zooming
        /// and while zoomed in.
        /// </summary>
        private ZoomState zoomState = ZoomState.Default;

        private GameObject cardChangeEffectObject;

        /// <summary>
        /// Frame switch state the user set, keyed by position in cardValueObjects; UpdateAlbumCard
        /// falls back to true for positions not in it. Setup recreates it, so choices last only for
        /// one dialog.
        /// </summary>
        private Dictionary<int, bool> cashCardFrameSwitch;
        /// <summary>
        /// Alternate shot switch state keyed by position; when a position is absent,
        /// UpdateAlbumCard falls back to the card's ShowAnotherShot.
        /// </summary>
        private Dictionary<int, bool> cashAnotherShot;

        public override SoundCueInfo OnOpenSE { get { return null; } }
        public override SoundCueInfo OnCloseSE { get { return null; } }
        public override bool HasTitle { get { return false; } }
        public override bool HasBackButton { get { return (zoomState == ZoomState.Default); } }

        #region AssetLoad

        public override IAsyncOperation LoadAssets()
        {
            var loaders = new List<IAsyncOperation>();

            // Loads both prefabs in one call; the callback reads prefabs[0] as the card and
            // prefabs[1] as the change effect, matching the order of the path array.
            loaders.Add(AssetLoader.LoadAllAsync<GameObject>
            (
                new string[] { AssetPath.CardPath, AlbumDM.GetCardChangeEffectPath() },
                prefabs =>
                {
                    var obj = Object.Instantiate(prefabs[0]);
                    obj.transform.SetParent(this.cardContainer, false);

                    this.card = obj.GetComponent<Card>();
                    this.card.SetParentSize();
                    // Clicks on the card drive the zoom state machine in OnCardClick.
                    this.card.SetClickEvent(OnCardClick);

                    this.cardChangeEffectObject = Object.Instantiate(prefabs[1]);
                    this.cardChangeEffectObject.transform.SetParent(this.cardContainer, false);
                }
            ));

            // The background theme is chosen from the card selected in Setup.
            var albumCard = cardValueObjects[index];
            var backgroundTheme = AlbumDM.GetSystemBackgroundAssetTheme(albumCard.CardMasterId);
            loaders.Add(backgroundController.LoadBackground(backgroundTheme));


            // Both loads are returned to the caller as a single operation.
            return new MixedAsyncOperation(loaders.ToArray());
        }
        #endregion

        #region Others
        public override void Setup(IMemory parameter)
        {
            var sorterFilterQuery = FilterSorterDM.GetFilterSorterQuery(FilterSorterScene.Album);
            cardValueObjects = AlbumDM.GetAlbumCardList(sorterFilterQuery);

            //受け取ったカードから表示するカードのIndexを決める
            var cardValueObject = parameter.Get<AlbumCard>(AlbumCardKey);
            // Matches by AlbumNo rather than by reference, so a card object obtained elsewhere
            // still finds its entry; for example, with AlbumNo values 5, 8 and 12 and a passed
            // card numbered 8, index becomes 1.
            index = cardValueObjects.IndexOf(cardValueObjects.FirstOrDefault(x => x.AlbumNo == cardValueObject.AlbumNo));

            cashAnotherShot = new Dictionary<int, bool>();
            cashCardFrameSwitch = new Dictionary<int, bool>();

            // シーンタイトルを配置
            var sceneTitle = Object.Instantiate(sceneTitlePrefab);
            sceneTitle.transform.SetParent(sceneTitleContainer, false);
            // Title and description both come from AlbumDM.
            sceneTitle.GetComponent<SceneTitle>().SetTitle(AlbumDM.GetDetailTitle(), AlbumDM.GetDetailDescription());

            // ユーザーステータスを配置
            var userStatus = Object.Instantiate(userStatusPrefab);
            userStatus.transform.SetParent(userStatusContainer, false);
        }

        public override void OnOpen()
        {
            // Zoom settings are applied on each open.
            zoom.SetZoomAnglePattern(ImageZoom.ZoomAnglePattern.Left90);
            zoom.IsUseFadeCustomTexture = true;

            // 変数初期化とアイテムの表示
            zoomState = ZoomState.Default;

            // 表示だけ毎回洛陽がめんどくさいので初期値は毎回リセット
            anotherShotSwitchButton.IsOn = false;
            // UpdateAlbumCard runs next and overwrites both switches from the caches or the card's
            // defaults.
            cardFrameSwitchButton.IsOn = true;

            UpdateAlbumCard();
        }

        /// <summary>
        /// カード表示設定
        /// </summary>
        public void UpdateAlbumCard()
        {
            //カード情報を取得し設定する
            var albumCard = cardValueObjects[index];

            // A remembered choice wins over the default; for a position with no entry whose card
            // has ShowAnotherShot true, the switch starts on.
            anotherShotSwitchButton.IsOn = cashAnotherShot.ContainsKey(index) ? cashAnotherShot[index] : albumCard.ShowAnotherShot;
            cardFrameSwitchButton.IsOn = cashCardFrameSwitch.ContainsKey(index) ? cashCardFrameSwitch[index] : true;

            // ページャ表示
            pageLabel.text = albumCard.AlbumNoText;

            // カードサムネイルの表示
            card.SetCardImage(anotherShotSwitchButton.IsOn ? albumCard.UnlockImage : albumCard.DefaultImage);

            //カードの詳細表示
            cardInfo.UpdateInfo(albumCard);

            // 別カットフラグのあるカードのみ別カット表示可否を切り替える
            anotherShotButton.Clickable = albumCard.ShowAnotherShot;
            // For a card with no alternate shot, the button is made unclickable and the switch is
            // forced off.
            if(!albumCard.ShowAnotherShot)
            {
                anotherShotSwitchButton.IsOn = false;
            }

            // 共通パーツを表示
            backgroundController.SetImage(null);
            // The background is cleared and refreshed each time a card is shown, including after
            // paging.
            backgroundController.Refresh(true);
        }

        /// <summary>
        /// ページ切り替えのタイプ
        /// </summary>
        private enum Pager
        {
            Prev,
            Next,
        }

        private enum ZoomState
        {
            /// <summary>
            /// 通常
            /// </summary>
            Default,
            /// <summary>
            /// 拡大中・縮小中
            /// </summary>
            Zooming,
            /// <summary>
            /// 拡大状態
            /// </summary>
            Zoom,
        }

        protected override void OnAwake()
        {
            // Handlers are registered once, when the component awakes, and stay attached for every
            // later open.
            leftButton.AddEvent(InputEventType.OnClick, () => OnChangeCardButton(Pager.Prev));
            rightButton.AddEvent(InputEventType.OnClick, () => OnChangeCardButton(Pager.Next));
            anotherShotSwitchButton.OnValueChangedDelegates.Add(OnChangeCardImage);
            cardFrameSwitchButton.OnValueChangedDelegates.Add(OnChangeCardFrame);
        }

        /// <summary>
        /// A three-state machine: Default zooms in, Zoom zooms out, and Zooming ignores clicks
        /// until the animation callback sets the next state.
        /// </summary>
        private void OnCardClick(Card card)
        {
            // 縮小中・拡大中はクリック操作不可
            if (zoomState == ZoomState.Zooming) return;

            if (zoomState == ZoomState.Default)
            {
                // 拡大
                zoomState = ZoomState.Zooming;
                // ダイアログを閉じるボタンが消えるタイミングを見つけられなかった
                RebuildCommonParts();
                // The state becomes Zoom only in the completion callback, so clicks during the
                // animation are dropped.
                zoom.In(() => { zoomState = ZoomState.Zoom; });
                // 共通パーツを表示
                // ズームでダイアログを透過表示してるので、この処理はむしろ拡大した時に呼んだほうがいい感じ
                backgroundController.SetImage(null);
                // The background refresh runs right after the zoom-in starts, while the dialog is
                // shown see-through.
                backgroundController.Refresh(true);
            }
            else
            {
                // 縮小
                zoomState = ZoomState.Zooming;
                zoom.Out(() =>
                {
                    // State returns to Default before the common parts are rebuilt, so
                    // HasBackButton is already true when the back button is laid out again.
                    zoomState = ZoomState.Default;
                    RebuildCommonParts();
                });
            }
        }

        /// <summary>
        /// 前のカードと後ろのカードを表示するボタンが押された
        /// </summary>
        /// <param name="pager">前のカード:Prev　後ろのカード:Next</param>
        private void OnChangeCardButton(Pager pager)
        {
            // With zero or one card, paging does nothing, which also keeps the modulo below from
            // dividing by zero.
            if (cardValueObjects.Count <= 1) return;

            if (pager == Pager.Prev)
            {
                // Wraps to the end; with Count 5 and index 0, (-1 + 5) % 5 gives 4.
                index = ((index -= 1) + cardValueObjects.Count) % cardValueObjects.Count;
            }

            if (pager == Pager.Next)
            {
                // Wraps to the start; with Count 5 and index 4, (5 + 5) % 5 gives 0.
                index = ((index += 1) + cardValueObjects.Count) % cardValueObjects.Count;
            }

            UpdateAlbumCard();
        }

        /// <summary>
        /// 別カットスイッチが切り替わった
        /// </summary>
        private void OnChangeCardImage()
        {
            // The choice is stored before the image swap so that returning to this card restores
            // it.
            cashAnotherShot[index] = anotherShotSwitchButton.IsOn;

            var albumCard = cardValueObjects[index];
            card.SetCardImage(anotherShotSwitchButton.IsOn ? albumCard.UnlockImage : albumCard.DefaultImage);
            // The effect is switched off and then back on one frame later so that it restarts on
            // every toggle; the sound is played in the same delayed callback to keep it in time
            // with the effect.
            cardChangeEffectObject.SetActive(false);
            Jackpot.Scheduler.DelayFrame(() =>
            {
                cardChangeEffectObject.SetActive(true);

                // SE再生（タイミングの関係上アニメーションイベントじゃなくてここで実行）
                SingletonMonoBehaviour<Sound>.Instance.Play(SoundDM.GetCueInfo(SoundEvent.CardAnotherShot));
            });
        }

        /// <summary>
        /// 枠切り替えスイッチが切り替わった
        /// </summary>
        private void OnChangeCardFrame()
        {
            // The choice is stored per position, and the card's front UI follows the switch
            // immediately.
            cashCardFrameSwitch[index] = cardFrameSwitchButton.IsOn;

            card.IsFrontUiEnabled = cardFrameSwitchButton.IsOn;
        }

        #endregion
    }
}
