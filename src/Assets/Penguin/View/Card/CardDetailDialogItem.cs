/*
 * Shows one card in a full-screen dialog: either a card the user owns, found by user card ID, or a
 * master card that can only be viewed, found by card ID. Which one is decided by the parameter
 * built with one of the two static factory methods. Setup reads that parameter, LoadAssets loads
 * the image-change effect and the idol's system background, and OnOpen rebuilds the card info and
 * fills every label, toggle and button from it. Tapping the card drives a small zoom state
 * machine, and the lock and image-step toggles write through CardDetailDialogDM and mark the card
 * as changed. The level-up, grade-up and content-board buttons report a DialogEventType to the
 * caller through DialogBase.Callback, and OnClose reports CardInfoUpdate when something changed
 * and no scene transition was started.
 */
using Penguin.DM;
using Penguin.DM.Dbapi;
using Penguin.Extends;
using Penguin.View.Common;
using Penguin.View.Common.Card;
using System;
using UnityEngine;
using Jigbox.Components;
using Jigbox.Delegatable;
using Jackpot;
using Penguin.View.Common.Dialog;
using Penguin.Loader;
using System.Linq;
using System.Collections.Generic;

namespace Penguin.View.Card
{
    /// <summary>
    /// カード詳細画面。
    /// </summary>
    public class CardDetailDialogItem : FullScreenDialogItemBase
    {
        /// <summary>
        /// カード表示先。
        /// </summary>
        [SerializeField]
        private Transform cardContainer;

        /// <summary>
        /// シーンタイトルプレハブ。
        /// </summary>
        [SerializeField]
        private GameObject sceneTitlePrefab;

        /// <summary>
        /// シーンタイトル表示コンテナ。
        /// </summary>
        [SerializeField]
        private RectTransform sceneTitleContainer;

        /// <summary>
        /// ユーザステータスプレハブ。
        /// </summary>
        [SerializeField]
        private GameObject userStatusPrefab;

        /// <summary>
        /// ユーザステータス表示先。
        /// </summary>
        [SerializeField]
        private RectTransform userStatusContainer;

        /// <summary>
        /// ズーム。
        /// </summary>
        [SerializeField]
        private ImageZoom zoom;

        /// <summary>
        /// ロック。
        /// </summary>
        [SerializeField]
        private GameObjectToggle lockToggle;

        /// <summary>
        /// 通常時・アナザーショットトグル。
        /// </summary>
        [SerializeField]
        private ToggleSwitch cardSwitch;

        /// <summary>
        /// カード名テキスト。
        /// </summary>
        [SerializeField]
        private LocalizedText cardNameText;

        /// <summary>
        /// レベルテキスト。
        /// </summary>
        [SerializeField]
        private LocalizedText levelText;

        /// <summary>
        /// レベルゲージ。
        /// </summary>
        [SerializeField]
        private Gauge expGauge;

        /// <summary>
        /// 経験値アップ先テキスト。
        /// </summary>
        [SerializeField]
        private LocalizedText expUpToNextLevel;

        /// <summary>
        /// ボーカルポイントテキスト。
        /// </summary>
        [SerializeField]
        private LocalizedText totalAbilityText;

        /// <summary>
        /// ボーカルポイント説明。
        /// </summary>
        [SerializeField]
        private LocalizedText totalAbilityContentText;
        
        /// <summary>
        /// ボーカルテキスト。
        /// </summary>
        [SerializeField]
        private LocalizedText ability1Text;

        /// <summary>
        /// ボーカル説明。
        /// </summary>
        [SerializeField]
        private LocalizedText ability1ContentText;

        /// <summary>
        /// ダンステキスト。
        /// </summary>
        [SerializeField]
        private LocalizedText ability2Text;

        /// <summary>
        /// ダンス説明。
        /// </summary>
        [SerializeField]
        private LocalizedText ability2ContentText;

        /// <summary>
        /// ビジュアルテキスト。
        /// </summary>
        [SerializeField]
        private LocalizedText ability3Text;

        /// <summary>
        /// ビジュアル説明。
        /// </summary>
        [SerializeField]
        private LocalizedText ability3ContentText;
        
        /// <summary>
        /// グレード星。
        /// </summary>
        [SerializeField]
        private GradeupStar gradeStar;

        /// <summary>
        /// なしテキスト。
        /// </summary>
        [SerializeField]
        private LocalizedText gradeNoneText;
        
        /// <summary>
        /// スキルレベルテキスト。
        /// </summary>
        [SerializeField]
        private TextView skillLevel;

        /// <summary>
        /// アクティブスキル詳細テキスト。
        /// </summary>
        [SerializeField]
        private TextView skillDetail;

        /// <summary>
        /// センタースキル詳細テキスト。
        /// </summary>
        [SerializeField]
        private TextView leaderSkillDetail;

        /// <summary>
        /// レベルアップボタン。
        /// </summary>
        [SerializeField]
        private SimpleButton levelupButton;

        /// <summary>
        /// グレードアップボタン。
        /// </summary>
        [SerializeField]
        private SimpleButton gradeupButton;

        /// <summary>
        /// コンテンツボードボタン。
        /// </summary>
        [SerializeField]
        private SimpleButton contentBoardButton;

        /// <summary>
        /// 背景コントローラー。
        /// </summary>
        [SerializeField]
        private BackgroundController backgroundController;

        /// <summary>
        /// カードインスタンス。
        /// </summary>
        private Common.Card.Card card;

        /// <summary>
        /// カード画像のステップ。
        /// </summary>
        private CardImageStep currentStep;

        /// <summary>
        /// ユーザカードID（ユーザが所有するカード情報を直接指定する場合）。
        /// </summary>
        private int userCardId;

        /// <summary>
        /// カードID。ユーザが所有していなくて、マスタ情報の閲覧のみの場合。
        /// </summary>
        private int cardId;

        /// <summary>
        /// ダイアログタイプ。
        /// </summary>
        private DialogType dialogType;

        /// <summary>
        /// ズームモード。
        /// </summary>
        private ZoomState zoomState;

        /// <summary>
        /// アナザーショット変更エフェクトアクション。
        /// </summary>
        private Action cardChangeEffectAction;

        /// <summary>
        /// カード情報更新フラグ。
        /// </summary>
        private bool cardInfoChanged;

        /// <summary>
        /// 遷移フラグ。
        /// </summary>
        private bool isTransition;

        // ダイアログタイプのkey
        private static readonly string DialogTypeKey = "DialogType";
        /// <summary>
        /// Parameter keys shared by the factory methods, Setup and PrepareDialogEventParameter.
        /// DialogEventKey is the one that carries the chosen event back to the caller.
        /// </summary>
        private static readonly string CardIdKey = "CardId";
        private static readonly string UserCardIdKey = "UserCardId";
        private static readonly string DialogEventKey = "DialogEvent";

        private int idolId;

        /// <summary>
        /// 格納するダイアログタイプ。
        /// </summary>
        private enum DialogType
        {
            /// <summary>
            /// Master-only view addressed by cardId. The level-up, grade-up and lock controls are
            /// hidden for it, and the lock, level-up, grade-up and content-board handlers return
            /// early.
            /// </summary>
            DefaultCard,
            /// <summary>
            /// Owned card addressed by userCardId; every action is available.
            /// </summary>
            UserCard
        }

        /// <summary>
        /// ズームモード。
        /// </summary>
        private enum ZoomState
        {
            /// <summary>
            /// Normal view. It is the only state in which HasBackButton is true, and a tap in this
            /// state starts zooming in.
            /// </summary>
            Default,
            /// <summary>
            /// A zoom animation is running in either direction. Taps are ignored until the
            /// completion callback moves the state to Zoom or Default.
            /// </summary>
            Zooming,
            /// <summary>
            /// Fully zoomed; the next tap starts zooming out.
            /// </summary>
            Zoom,
        }


        /// <summary>
        /// ダイアログイベント。
        /// </summary>
        public enum DialogEventType
        {
            /// <summary>
            /// Sent by the level-up button, which also moves to the power-up card selection scene.
            /// </summary>
            LevelUp,
            GradeUp,
            /// <summary>
            /// Sent by the content-board button while the dialog stays open.
            /// </summary>
            UnlockContent,
            /// <summary>
            /// Sent from OnClose when the lock or the image step was changed while the dialog was
            /// open.
            /// </summary>
            CardInfoUpdate
        }

        /// <summary>
        /// ダイアログ情報を作成。
        /// </summary>
        /// <param name="cardId">カードID。</param>
        /// <returns>ダイアログ情報。</returns>
        public static IMemory CreateCardDetailParameter(int cardId)
        {
            // Only the card ID is stored, so Setup takes the DefaultCard branch and reads cardId.
            IMemory parameter = new Memory();
            parameter.Set(DialogTypeKey, DialogType.DefaultCard);
            parameter.Set(CardIdKey, cardId);
            return parameter;
        }

        /// <summary>
        /// ダイアログ情報を作成。
        /// </summary>
        /// <param name="userCardId">ユーザカードID。</param>
        /// <returns>ダイアログ情報。</returns>
        public static IMemory CreateUserCardDetailParameter(int userCardId)
        {
            // Only the user card ID is stored, so Setup takes the UserCard branch and reads
            // userCardId.
            IMemory parameter = new Memory();
            parameter.Set(DialogTypeKey, DialogType.UserCard);
            parameter.Set(UserCardIdKey, userCardId);
            return parameter;
        }

        /// <summary>
        /// Callbackで戻ってきたDialogのイベントタイプを取得。
        /// </summary>
        /// <param name="parameter">パラメータ。</param>
        /// <returns>ダイアログのイベントタイプ。</returns>
        public static DialogEventType GetDialogEventTypeFromParameter(IMemory parameter)
        {
            // Reads the value that PrepareDialogEventParameter wrote under DialogEventKey, so it
            // is meant for a parameter that went through that method.
            return parameter.Get<DialogEventType>(DialogEventKey);
        }

        /// <summary>
        /// タイトル。
        /// </summary>
        public override bool HasTitle
        {
            get
            {
                return false;
            }
        }

        public override string Title
        {
            get
            {
                return LocaleDM.GetText("card", "ui_View_Card_DialogItem_CardDetailDialogItem_1");
            }
        }

        public override bool HasBackButton
        {
            get
            {
                // The back button is offered only in the normal view. OnClickCard calls
                // RebuildCommonParts while the state is Zooming on the way in, and again after the
                // state is back to Default on the way out.
                return this.zoomState == ZoomState.Default;
            }
        }

        /// <summary>
        /// セットアップ処理。
        /// </summary>
        /// <param name="parameter">パラメータ情報。</param>
        public override void Setup(IMemory parameter)
        {
            // ダイアログタイプを設定。
            this.dialogType = parameter.Get<DialogType>(DialogTypeKey);
            // The dialog type decides which of the two IDs is read. The other ID is left as it
            // was.
            if (this.dialogType == DialogType.DefaultCard)
            {
                this.cardId = parameter.Get<int>(CardIdKey);
            }
            else
            {
                this.userCardId = parameter.Get<int>(UserCardIdKey);
            }

            // 画面遷移タイトルセットアップ
            var sceneTitle = GameObject.Instantiate(this.sceneTitlePrefab) as GameObject;
            // Passing false as the second SetParent argument keeps the prefab's local layout
            // inside the container instead of preserving its world position.
            sceneTitle.transform.SetParent(this.sceneTitleContainer, false);
            sceneTitle.GetComponent<SceneTitle>().SetTitle(
                CardDetailDialogDM.GetTitle(),
                CardDetailDialogDM.GetDetail());

            // ユーザステータスセットアップ
            var userStatus = GameObject.Instantiate(this.userStatusPrefab) as GameObject;
            // The user status prefab is only instantiated and parented here; this class does no
            // further setup on it.
            userStatus.transform.SetParent(this.userStatusContainer, false);
        }

        /// <summary>
        /// アセットロード処理。
        /// </summary>
        /// <returns>非同期処理パターン。</returns>
        public override IAsyncOperation LoadAssets()
        {
            // The effect load and the background load are gathered here and returned together as
            // one MixedAsyncOperation.
            var operations = new List<IAsyncOperation>();

            // アナザーショットエフェクトロード
            operations.Add(AssetLoader.LoadAsync<GameObject>(
                CardDetailDialogDM.GetCardChangeEffectPath(),
                (GameObject go) =>
                {
                    // The effect instance is placed under cardContainer next to the card and
                    // starts inactive, so nothing plays until the image step changes.
                    var instance = Instantiate<GameObject>(go);
                    instance.transform.SetParent(this.cardContainer, false);
                    instance.gameObject.SetActive(false);
                    // Replaying the effect deactivates the instance now and reactivates it one
                    // frame later, so it is re-enabled even if it was already active. Until this
                    // load finishes the action is null, which OnCardSwitchChange handles through
                    // NullSafeInvoke.
                    this.cardChangeEffectAction = () => { instance.gameObject.SetActive(false); Scheduler.DelayFrame(() => { instance.gameObject.SetActive(true); }); };
                }));

            //どっちの場合でもCardDetailDialogInfoを作って下部の処理に適応する。
            CardDetailDialogDM.CardDetailDialogInfo cardDetailDialogInfo;
            // Card info is built here only to find the idol whose background theme should be
            // loaded. OnOpen builds its own copy.
            if (this.dialogType == DialogType.UserCard)
            {
                cardDetailDialogInfo = CardDetailDialogDM.CardDetailDialogInfo.CreateByUserCardId(this.userCardId);
            }
            else
            {
                cardDetailDialogInfo = CardDetailDialogDM.CardDetailDialogInfo.CreateByCardMasterId(this.cardId);
            }

            // システム背景ロード
            var backgroundTheme = CardDetailDialogDM.GetSystemBackgroundAssetTheme(cardDetailDialogInfo.CardImage.IdolId);
            operations.Add(this.backgroundController.LoadBackground(backgroundTheme));

            return new MixedAsyncOperation(operations.ToArray());
        }

        /// <summary>
        /// オープン時処理。
        /// </summary>
        public override void OnOpen()
        {
            // Info is rebuilt each time the dialog opens instead of being kept from LoadAssets.
            CardDetailDialogDM.CardDetailDialogInfo info;
            if (this.dialogType == DialogType.UserCard)
            {
                info = CardDetailDialogDM.CardDetailDialogInfo.CreateByUserCardId(this.userCardId);
            }
            else
            {
                info = CardDetailDialogDM.CardDetailDialogInfo.CreateByCardMasterId(this.cardId);
            }

            // 角度修正はダイアログのもの
            zoom.SetZoomAnglePattern(ImageZoom.ZoomAnglePattern.Left90);
            zoom.IsUseFadeCustomTexture = true;

            // ズーム状態のリセット
            zoomState = ZoomState.Default;

            // ユーザカード以外は、レベルアップ、グレードアップ、ロック無効化
            levelupButton.gameObject.SetActive(this.dialogType == DialogType.UserCard);
            gradeupButton.gameObject.SetActive(this.dialogType == DialogType.UserCard);
            // The content-board button stays visible for both dialog types; its click handler
            // returns early for DefaultCard.
            lockToggle.gameObject.SetActive(this.dialogType == DialogType.UserCard);

            // Toggle表示変更セットアップ
            SetupImageStepToggle(info);

            // グレード星セットアップ
            gradeStar.Setup(info.MaxCardGrade, info.CardGrade, 0);

            // ロックトグルをセットアップ。
            lockToggle.IsOn = info.IsLockedCard;

            // カード名セットアップ
            cardNameText.text = info.CardName;

            // レベルセットアップ
            this.levelText.text = LocaleDM.GetText("card", "ui_View_Card_DialogItem_CardDetailDialogItem_2", info.Level, info.MaxLevel);
            // ExpRatio is converted to float for the gauge. At max level the next line shows the
            // max-level text instead of the experience still needed.
            this.expGauge.Value = (float)info.ExpRatio;
            this.expUpToNextLevel.text =
                info.IsLevelMax ? LocaleDM.GetText("card", "ui_View_Card_DialogItem_CardDetailDialogItem_10") : LocaleDM.GetText("card", "ui_View_Card_DialogItem_CardDetailDialogItem_3", info.ExpUpToNextLevel);

            // ステータスセットアップ
            this.totalAbilityText.text = info.AbilityAttribute.Values.Sum().ToString();
            // The total and its description are sums over all ability entries. For example,
            // ability values of 100, 200 and 300 display 600.
            this.totalAbilityContentText.text = LocaleDM.GetText("card", "ui_View_Card_DialogItem_CardDetailDialogItem_4", info.AbilityContentParameter.Values.Sum());
            // Each of the three abilities is then shown on its own, with its own localized
            // description line.
            this.ability1Text.text = info.AbilityAttribute[CardAbilityType.Ability1].ToString();
            this.ability2Text.text = info.AbilityAttribute[CardAbilityType.Ability2].ToString();
            this.ability3Text.text = info.AbilityAttribute[CardAbilityType.Ability3].ToString();
            this.ability1ContentText.text = LocaleDM.GetText("card", "ui_View_Card_DialogItem_CardDetailDialogItem_5", info.AbilityContentParameter[CardAbilityType.Ability1]);
            this.ability2ContentText.text = LocaleDM.GetText("card", "ui_View_Card_DialogItem_CardDetailDialogItem_6", info.AbilityContentParameter[CardAbilityType.Ability2]);
            this.ability3ContentText.text = LocaleDM.GetText("card", "ui_View_Card_DialogItem_CardDetailDialogItem_7", info.AbilityContentParameter[CardAbilityType.Ability3]);
            // A card with no active skill (SkillDetail is null) shows an empty skill level and an
            // empty detail instead of a level out of a maximum.
            this.skillLevel.Text = info.SkillDetail == null ? string.Empty : LocaleDM.GetText("card", "ui_View_Card_DialogItem_CardDetailDialogItem_8", info.SkillLevel, info.SkillMaxLevel);
            this.skillDetail.Text = info.SkillDetail ?? string.Empty;
            // A null center skill falls back to a fixed localized text instead of an empty one.
            this.leaderSkillDetail.Text = info.LeaderSkillDetail ?? LocaleDM.GetText("card", "ui_View_Card_DialogItem_CardDetailDialogItem_9");

            // ロックトグルのセットアップ
            lockToggle.OnValueChangedDelegates.Add(this.OnChangeUnlockToggle);

            // カードスイッチコールバック
            cardSwitch.OnValueChangedDelegates.Add(this.OnCardSwitchChange);

            // グレードセットアップ
            gradeNoneText.text = LocaleDM.GetText("card", "ui_View_Card_DialogItem_CardDetailDialogItem_11");

            // A MaxCardGrade of 0 shows the "none" text in place of the stars. Any positive
            // maximum shows the stars that were set up earlier with CardGrade.
            if (0 < info.MaxCardGrade)
            {
                gradeStar.gameObject.SetActive(true);
                gradeNoneText.gameObject.SetActive(false);
            }
            else
            {
                gradeStar.gameObject.SetActive(false);
                gradeNoneText.gameObject.SetActive(true);
            }

            // Clearing the image and forcing a refresh is the same pair of calls that OnClickCard
            // makes when zooming in.
            backgroundController.SetImage(null);
            backgroundController.Refresh(true);
        }

        /// <summary>
        /// クローズ時処理。
        /// </summary>
        public override void OnClose()
        {
            // ロックトグルのコールバックリセット
            lockToggle.OnValueChangedDelegates.Clear();

            // ステップ切り替えトグルのコールバックリセット
            cardSwitch.OnValueChangedDelegates.Clear();

            // 連続して戻ったとき、parameterを持ち回ってしまうため、フラグで抑制
            if (!this.isTransition && this.cardInfoChanged)
            {
                // CardInfoUpdate is reported only when the lock or the image step changed.
                // Level-up and grade-up set isTransition, because they have already invoked the
                // callback themselves.
                this.PrepareDialogEventParameter(DialogEventType.CardInfoUpdate);
                DialogBase.Callback.NullSafeInvoke(Parameter);
            }
        }

        /// <summary>
        /// 起動時処理。
        /// </summary>
        protected override void OnAwake()
        {
            // Button handlers are attached once, when the component wakes. The level-up, grade-up
            // and content-board handlers each reject DefaultCard dialogs.
            this.levelupButton.AddEvent(InputEventType.OnClick, this.OnLevelupButtonClicked);
            this.gradeupButton.AddEvent(InputEventType.OnClick, this.OnGradeupButtonClicked);
            this.contentBoardButton.AddEvent(InputEventType.OnClick, this.OnContentBoardButtonClicked);

            // One card view is created per dialog instance and reused every time it opens; later
            // code only swaps its image and resizes it.
            GameObject cardGo = AssetLoader.Load<GameObject>(AssetPath.CardPath);
            card = GameObject.Instantiate(cardGo).GetComponent<Common.Card.Card>();
            card.transform.SetParent(this.cardContainer, false);
            // Moving the card to the last sibling draws it above the children already in
            // cardContainer.
            card.transform.SetAsLastSibling();
            card.SetClickEvent(this.OnClickCard);
            card.SetTransitionEnabled(false);
            card.SetParentSize();
        }

        #region ui event

        /// <summary>
        /// カード画像ステップ切り替えトグルのセットアップを行う。
        /// </summary>
        /// <param name="info">カード情報。</param>
        private void SetupImageStepToggle(CardDetailDialogDM.CardDetailDialogInfo info)
        {
            // アナザーショットが解放されているか
            if (info.UnlockedCardImageStep == CardImageStep.Step2)
            {
                // The switch's parent is shown only when the second image step is unlocked. The
                // switch is then set from the card's current step, and OnCardSwitchChange is
                // called directly because its delegate is not registered until later in OnOpen.
                // That call loads the image through SetCardImageStep.
                this.cardSwitch.transform.parent.gameObject.SetActive(true);

                // 表示ステップ設定
                cardSwitch.IsOn = info.CardImage.CardImageStep == CardImageStep.Step2;

                // 初回表示更新
                this.OnCardSwitchChange();
            }
            else
            {
                // Without the unlocked step, the current image is set directly, with no DM call
                // and no change effect.
                this.cardSwitch.transform.parent.gameObject.SetActive(false);
                this.card.SetCardImage(info.CardImage);
                this.card.SetParentSize();
            }
        }

        /// <summary>
        /// カードのイベントトリガー。
        /// </summary>
        /// <param name="card">カード。</param>
        private void OnClickCard(Common.Card.Card card)
        {
            // Taps during the animation are dropped, so a second In or Out cannot start before the
            // first one's completion callback has run.
            if (this.zoomState == ZoomState.Zooming)
            {
                return;
            }

            if (this.zoomState == ZoomState.Default)
            {
                // Zoom in: the state becomes Zooming before the common parts are rebuilt, so
                // HasBackButton is already false at that point. The callback moves the state to
                // Zoom once zoom.In completes.
                this.zoomState = ZoomState.Zooming;
                this.RebuildCommonParts();
                this.zoom.In(() => { this.zoomState = ZoomState.Zoom; });
                this.backgroundController.SetImage(null);
                this.backgroundController.Refresh(true);
            }
            else
            {
                // Zoom out: the common parts are rebuilt only after zoom.Out finishes and the
                // state is back to Default.
                this.zoomState = ZoomState.Zooming;
                this.zoom.Out(() =>
                {
                    this.zoomState = ZoomState.Default;
                    this.RebuildCommonParts();
                });
            }
        }

        /// <summary>
        /// ロック切り替えトグルに対しての処理。
        /// </summary>
        private void OnChangeUnlockToggle()
        {
            // A master-only card has no user card whose lock could be changed.
            if (this.dialogType == DialogType.DefaultCard)
            {
                return;
            }

            // cardInfoChanged is set only from the DM callback, so OnClose reports an update only
            // when the lock change reached that callback.
            CardDetailDialogDM.SetCardLockStatus(this.userCardId, this.lockToggle.IsOn, () => { this.cardInfoChanged = true; });
        }

        /// <summary>
        /// 通常時・アナザーショット切り替えトグルに対しての処理。
        /// </summary>
        private void OnCardSwitchChange()
        {
            // The switch being on selects Step2, the alternate image; off selects Step1.
            CardImageStep info = this.cardSwitch.IsOn ? CardImageStep.Step2 : CardImageStep.Step1;

            // The callback replays the change effect, swaps the card image, resizes the card,
            // marks the card as changed and plays the alternate-shot sound. This path also runs
            // for the direct call made from SetupImageStepToggle.
            CardDetailDialogDM.SetCardImageStep(this.userCardId, info, (CardImage cardImage) =>
            {
                this.cardChangeEffectAction.NullSafeInvoke();
                this.card.SetCardImage(cardImage);
                this.card.SetParentSize();
                this.cardInfoChanged = true;
                SingletonMonoBehaviour<Sound>.Instance.Play(SoundDM.GetCueInfo(SoundEvent.CardAnotherShot));
            });
        }

        /// <summary>
        /// レベルアップボタン選択時の処理。
        /// </summary>
        private void OnLevelupButtonClicked()
        {
            // A master-only card cannot be powered up from here.
            if (this.dialogType == DialogType.DefaultCard)
            {
                return;
            }

            // The order matters. The event is written into Parameter first, then isTransition is
            // set before closing so that OnClose skips its CardInfoUpdate callback when it runs.
            // After that the caller is notified with LevelUp, and the power-up selection scene is
            // loaded for this user card.
            this.PrepareDialogEventParameter(DialogEventType.LevelUp);
            this.isTransition = true;
            DialogBase.CloseImmediately();
            DialogBase.Callback.NullSafeInvoke(Parameter);
            Transition.LoadSceneRemoveStack(SubSceneInfo.PowerupCardSelect, PowerupCardSelect.CreateSubSceneParameter(this.userCardId));
        }

        /// <summary>
        /// グレードアップボタン選択時の処理。
        /// </summary>
        private void OnGradeupButtonClicked()
        {
            if (this.dialogType == DialogType.DefaultCard)
            {
                return;
            }

            // Same sequence as level-up, but it reports GradeUp and loads the grade-up selection
            // scene.
            this.PrepareDialogEventParameter(DialogEventType.GradeUp);
            this.isTransition = true;
            DialogBase.CloseImmediately();
            DialogBase.Callback.NullSafeInvoke(Parameter);
            Transition.LoadSceneRemoveStack(SubSceneInfo.GradeupCardSelect, GradeupCardSelect.CreateSubSceneParameter(this.userCardId));
        }

        /// <summary>
        /// コンテンツボード選択時の処理。
        /// </summary>
        private void OnContentBoardButtonClicked()
        {
            if (this.dialogType == DialogType.DefaultCard)
            {
                return;
            }

            // The dialog stays open here. Parameter is cleared after the callback, so a later
            // event starts from a new Memory instead of the one just handed to the caller.
            this.PrepareDialogEventParameter(DialogEventType.UnlockContent);
            DialogBase.Callback.NullSafeInvoke(Parameter);
            Parameter = null;
        }

        /// <summary>
        /// 親屋形に渡すdialogParameterを準備する。
        /// </summary>
        /// <param name="type">ダイアログタイプ。</param>
        private void PrepareDialogEventParameter(DialogEventType type)
        {
            // Parameter is created only when missing and is otherwise reused, so a second event
            // overwrites DialogEventKey in the same Memory.
            if (Parameter == null)
            {
                Parameter = new Memory();
            }

            Parameter.Set(DialogEventKey, type);
        }
        #endregion
    }
}
