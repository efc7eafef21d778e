/*
 * Holds the project's asset locations as fixed strings, so code can refer to a prefab or material
 * by field name instead of repeating a literal path. The entries are grouped with regions by
 * screen or feature, such as title and login, live preparation and performance, shop, gacha, card,
 * info triggers and settings. The fields are static readonly rather than const, so they are set
 * once when the class is first used and cannot serve where a compile-time constant is required,
 * such as a switch case label or an attribute argument. Every value is a slash-separated relative
 * path with no file extension.
 */
namespace Penguin
{
    /// <summary>
    /// アセットパス一覧
    /// </summary>
    public static class AssetPath
    {
        /// <summary>
        /// CriWareLibraryInitializer
        /// </summary>
        public static readonly string CriWareLibraryInitializerPath = "Default/Prefabs/Sound/CriWareLibraryInitializer";

        /// <summary>
        /// デフォルトトランジションPrefab
        /// </summary>
        public static readonly string DefaultTransitionPath = "Default/Prefabs/2DGUI/Common/Transition/PenguinFadeTransition";

        /// <summary>
        /// タイトルトランジションPath
        /// </summary>
        public static readonly string TitleFadeTransitionPath = "Default/Prefabs/2DGUI/Common/Transition/TitleFadeTransition";

        /// <summary>
        /// Tips fade transition prefab, kept in Common/Transition with the default, title and clear
        /// fades. Moving or renaming that folder means editing all four strings together, because
        /// nothing ties them to one shared prefix.
        /// </summary>
        public static readonly string TipsFadeTransitionPath = "Default/Prefabs/2DGUI/Common/Transition/TipsFadeTransition";

        /// <summary>
        /// クリアトランジションPath
        /// </summary>
        public static readonly string ClearFadeTransitionPath = "Default/Prefabs/2DGUI/Common/Transition/ClearFadeTransition";

        /// <summary>
        /// ConnectingPrefab
        /// </summary>
        public static readonly string ConnectingPrefabPath = "Default/Prefabs/2DGUI/Title/Connecting";

        /// <summary>
        /// Connectingエフェクト
        /// </summary>
        public static readonly string ConnectingEffectPath = "Default/Prefabs/Effects/Common/Prefabs/02111100";

        /// <summary>
        /// サポートダイアログ(Top)
        /// </summary>
        public static readonly string SupportTopDialogItemPath = "Default/Prefabs/2DGUI/Title/DialogItem/SupportTopDialogItem";

        /// <summary>
        /// サポートダイアログ(データ引き継ぎ)
        /// </summary>
        public static readonly string SupportDataLinkDialogItemPath = "Default/Prefabs/2DGUI/Title/DialogItem/SupportDataLinkDialogItem";

        /// <summary>
        /// User-data step of the support data-link dialogs, in Title/DialogItem beside the top and
        /// data-link items above. The field name matches the prefab file name, so a text search
        /// leads straight from the field to the asset.
        /// </summary>
        public static readonly string SupportDataLinkUserDataDialogItemPath = "Default/Prefabs/2DGUI/Title/DialogItem/SupportDataLinkUserDataDialogItem";

        /// <summary>
        /// Reconnection variant of the user-data item above, in the same folder. The two strings
        /// differ only by the ReConnection part, so renaming either prefab must keep them distinct
        /// and both in step with their files.
        /// </summary>
        public static readonly string SupportDataLinkUserDataReConnectionDialogItemPath = "Default/Prefabs/2DGUI/Title/DialogItem/SupportDataLinkUserDataReConnectionDialogItem";

        /// <summary>
        /// データ引き継ぎリカバリパスワード
        /// </summary>
        public static readonly string SupportDataLinkRecoveryDialogItemPath = "Default/Prefabs/2DGUI/Title/DialogItem/SupportDataLinkRecoveryDialogItem";

        /// <summary>
        /// データ引き継ぎリカバリ時再登録確認ダイアログ
        /// </summary>
        public static readonly string UserDataRecoverySelectDialogPath = "Default/Prefabs/2DGUI/Title/DialogItem/UserDataRecoverySelectDialog";

        /// <summary>
        /// 利用規約ダイアログ
        /// </summary>
        public static readonly string TermsOfUseDialogItemPath = "Default/Prefabs/2DGUI/Title/DialogItem/TermsOfUseDialogItem";

        /// <summary>
        /// 推奨通知ダイアログ
        /// </summary>
        public static readonly string NotifyRecommendDialogItemPath = "Default/Prefabs/2DGUI/Title/DialogItem/NotifyRecommendDialogItem";

        /// <summary>
        /// 新アカウント ログインパネル
        /// </summary>
        public static readonly string NewAccountLoginItemPath = "Default/Prefabs/2DGUI/Title/DialogItem/Login/LoginPanel";

        /// <summary>
        /// 新アカウント 登録パネル
        /// </summary>
        public static readonly string NewAccountRegisterItemPath = "Default/Prefabs/2DGUI/Title/DialogItem/Login/RegisterPanel";

        /// <summary>
        /// 新アカウント 認証ポップアップ
        /// </summary>
        public static readonly string UserIdVaildPanel = "Default/Prefabs/2DGUI/Title/DialogItem/Login/UserIdentityValidation";

        /// <summary>
        /// 新アカウント ログイン情報復帰ポップアップ
        /// </summary>
        public static readonly string BindAccountPanel = "Default/Prefabs/2DGUI/Title/DialogItem/Login/BindPanel";

        /// <summary>
        /// 新アカウント アクティブ判定処理
        /// </summary>
        public static readonly string ActiveGamePanel = "Default/Prefabs/2DGUI/Title/DialogItem/Login/ActivePanel";

        /// <summary>
        /// Password-finding panel in Title/DialogItem/Login, alongside the login, register, bind
        /// and active panels. Like the other Login panel fields around it, the field name has no
        /// Path suffix even though the value is a path.
        /// </summary>
        public static readonly string NewAccountPassFind = "Default/Prefabs/2DGUI/Title/DialogItem/Login/FindPassPanel";

        /// <summary>
        /// 受取りコードパネル
        /// </summary>
        public static readonly string RedeemCodePanel = "Default/Prefabs/2DGUI/Settings/RedeemCodePanel";

        /// <summary>
        /// メッセージダイアログPath
        /// </summary>
        public static readonly string MessageDialogItemPath = "Default/Prefabs/2DGUI/Common/DialogItem/MessageDialogItem";

        //画像付きメッセージダイアログPath
        public static readonly string ImageDialogItemPath = "Default/Prefabs/2DGUI/Common/DialogItem/ImageDialogItem";

        /// <summary>
        /// カード画像Path
        /// </summary>
        public static readonly string CardPath = "Default/Prefabs/2DGUI/Common/Card/Card";

        /// <summary>
        /// カード(小)画像Path
        /// </summary>
        public static readonly string SmallCardPath = "Default/Prefabs/2DGUI/Common/Card/SmallCard";

        /// <summary>
        /// カードサムネイルPath
        /// </summary>
        public static readonly string CardThumbnailPath = "Default/Prefabs/2DGUI/Common/Card/CardThumbnail";

        /// <summary>
        /// カードサムネイル(大)Path
        /// </summary>
        public static readonly string CardThumbnailLargePath = "Default/Prefabs/2DGUI/Common/Card/CardThumbnailLarge";

        /// <summary>
        /// アルバムサムネイルPath
        /// </summary>
        public static readonly string AlbumThumbnailPath = "Default/Prefabs/2DGUI/Common/Card/AlbumThumbnail";

        /// <summary>
        /// デッキグループPath
        /// </summary>
        public static readonly string DeckGroupPath = "Default/Prefabs/2DGUI/Common/Card/DeckGroup";

        /// <summary>
        /// アイドルサムネイルPath
        /// </summary>
        public static readonly string IdolThumbnailPath = "Default/Prefabs/2DGUI/Common/Card/IdolThumbnail";

        /// <summary>
        /// アイドルサムネイル(中)Path
        /// </summary>
        public static readonly string IdolThumbnailMediumPath = "Default/Prefabs/2DGUI/Common/Card/IdolThumbnailMedium";

        /// <summary>
        /// リコメンドメッセージダイアログPath
        /// </summary>
        public static readonly string RecommandDialogItemPath = "Default/Prefabs/2DGUI/Common/DialogItem/RecommandDialogItem";

        /// <summary>
        /// SNSコイン チャージ/購入ダイアログ
        /// </summary>
        public static readonly string SnsCoinChargeDialogItem = "Default/Prefabs/2DGUI/Common/DialogItem/SnsCoinChargeDialogItem";

        //SNSコイン使用ダイアログPath
        public static readonly string SnsCointUseDialogItemPath = "Default/Prefabs/2DGUI/Card/SnsCointUseDialogItem";

        //絞り込みダイアログPath
        public static readonly string FilterDialogItemPath = "Default/Prefabs/2DGUI/Common/DialogItem/FilterDialogItem";
        
        //並び替えダイアログPath
        public static readonly string SorterDialogItemPath = "Default/Prefabs/2DGUI/Common/DialogItem/SorterDialogItem";

        //エラーレポートダイアログPath
        public static readonly string ErrorReporterDialogPrefabPath = "Default/Prefabs/2DGUI/Common/ErrorReporter/ErrorReporterDialog";

        /// <summary>
        /// UserBasicPath
        /// </summary>
        public static readonly string UserBasicPath = "Default/Prefabs/2DGUI/Common/UserBasic/UserBasic";

        /// <summary>
        /// アイテムサムネイルPath
        /// </summary>
        public static readonly string ItemThumbnailPath = "Default/Prefabs/2DGUI/Common/Item/ItemThumbnail";

        /// <summary>
        /// Amount controller prefab, stored beside ItemThumbnail in Common/Item. The compiler
        /// cannot check a string literal, so a moved or renamed prefab only shows up when something
        /// tries to load this path at runtime.
        /// </summary>
        public static readonly string ItemAmountControllerPath = "Default/Prefabs/2DGUI/Common/Item/ItemAmountController";

        /// <summary>
        /// UIシンプルエフェクト
        /// </summary>
        public static readonly string UISimpleEffectPath = "Default/Prefabs/Effect/Common/UISimpleEffect";

        #region フレンドPath
        /// <summary>
        /// フレンドダイアログアイテム
        /// </summary>
        public static readonly string FriendDialogItemPath = "Default/Prefabs/2DGUI/Friend/FriendDialogItem";
        #endregion

        #region お知らせPath
        /// <summary>
        /// お知らせダイアログPath
        /// </summary>
        public static readonly string NoticeDialogItemPath = "Default/Prefabs/2DGUI/Notice/DialogItem/NoticeDialogItem";

        /// <summary>
        /// お知らせ詳細ダイアログPath
        /// </summary>
        public static readonly string NoticeDetailDialogItemPath = "Default/Prefabs/2DGUI/Notice/DialogItem/NoticeDetailDialogItem";

        /// <summary>
        /// お知らせアピールダイアログPath
        /// </summary>
        public static readonly string NoticeAppealDialogItemPath = "Default/Prefabs/2DGUI/Notice/DialogItem/NoticeAppealDialogItem";

        /// <summary>
        /// お知らせカード詳細ダイアログPath
        /// </summary>
        public static readonly string NoticeCardDetailPath = "Default/Prefabs/2DGUI/Notice/NoticeCardDetail";
        #endregion

        #region プレゼントボックスPath
        /// <summary>
        /// プレゼントボックスダイアログItemPath
        /// </summary>
        public static readonly string PresentBoxDialogItemPath = "Default/Prefabs/2DGUI/PresentBox/PresentBoxDialogItem";
        #endregion
        #region ストーリー再生Path
        /// <summary>
        /// ストーリーフル画像ダイアログアイテムPath
        /// </summary>
        public static readonly string StoryFullScreenImageDialogItemPath = "Default/Prefabs/2DGUI/Story/StoryFullScreenImageContentDialogItem";
        /// <summary>
        /// ストーリーLiveダイアログアイテムPath
        /// </summary>
        public static readonly string StoryLiveDialogItemPath = "Default/Prefabs/2DGUI/Story/StoryLiveContentDialogItem";
        #endregion

        #region STORY選択Path
        /// <summary>
        /// メインストーリー開放条件ダイアログ
        /// </summary>
        public static readonly string MainStoryChapterConditionDialogItem = "Default/Prefabs/2DGUI/StorySelect/MainStoryChapterConditionDialogItem";

        /// <summary>
        /// Chapter selection dialog item in the StorySelect folder, next to the main story
        /// condition dialog above. These four StorySelect entries have no summary comments; their
        /// names and the last path segment are the only description.
        /// </summary>
        public static readonly string SelectChapterDialogItemPath = "Default/Prefabs/2DGUI/StorySelect/SelectChapterDialogItem";
        /// <summary>
        /// Side story card cell, named as a cell rather than a dialog item and stored directly in
        /// StorySelect without a DialogItem subfolder.
        /// </summary>
        public static readonly string SideStoryCardCellPath = "Default/Prefabs/2DGUI/StorySelect/SideStoryCardCell";
        /// <summary>
        /// Event story chapter cell. It and the episode cell below share every segment but the
        /// last, so a change to the StorySelect folder must reach both.
        /// </summary>
        public static readonly string EventStoryChapterCellPath = "Default/Prefabs/2DGUI/StorySelect/EventStoryChapterCell";
        /// <summary>
        /// Event story episode cell, the last entry in the story selection group.
        /// </summary>
        public static readonly string EventStoryEpisodeCellPath = "Default/Prefabs/2DGUI/StorySelect/EventStoryEpisodeCell";

        #endregion

        #region LiveSelect画面
        /// <summary>
        ///  楽曲情報のPath
        /// </summary>
        public static readonly string LiveInfoDialogItemPath = "Default/Prefabs/2DGUI/LivePrepare/LiveInfoDialogItem";

        /// <summary>
        /// 楽曲ドロップ情報のPath
        /// </summary>
        public static readonly string LiveRewardDialogItemPath = "Default/Prefabs/2DGUI/LivePrepare/LiveRewardDialogItem";

        /// <summary>
        ///  楽曲実績情報のPath
        /// </summary>
        public static readonly string LiveAchievementDialogItemPath = "Default/Prefabs/2DGUI/LivePrepare/LiveAchievementDialogItem";

        /// <summary>
        /// 楽曲ドロップ情報表示用のアイテムのPath
        /// </summary>
        public static readonly string LiveRewardThumbnailPath = "Default/Prefabs/2DGUI/LivePrepare/LiveRewardThumbnail";

        /// <summary>
        /// ライブサポーターセル
        /// </summary>
        public static readonly string LiveSupporterSelectCellPath = "Default/Prefabs/2DGUI/LivePrepare/LiveSupporterSelectCell";

        /// <summary>
        /// 楽曲ランキングPath
        /// </summary>
        public static readonly string LiveMusicRankingCellPath = "Default/Prefabs/2DGUI/LivePrepare/UserRanking";

        /// <summary>
        /// ライブ：編成詳細ダイアログ
        /// </summary>
        public static readonly string LiveDeckSelectDetailDialogItemPath = "Default/Prefabs/2DGUI/LivePrepare/LiveDeckSelectDetailDialogItem";
        #endregion

        #region ライブイベント画面
        /// <summary>
        /// Difficulty selection dialog item for the live event screen, placed directly in LiveEvent
        /// with no DialogItem subfolder, unlike the Title and Common dialog items.
        /// </summary>
        public static readonly string LiveEventDifficultySelectDialogItemPath = "Default/Prefabs/2DGUI/LiveEvent/LiveEventDifficultySelectDialogItem";
        /// <summary>
        /// The field name adds a LiveEvent prefix, but the prefab file itself is named
        /// RewardItemCell. Search for that file name, not the field name, when locating the asset.
        /// </summary>
        public static readonly string LiveEventRewardItemCellPath = "Default/Prefabs/2DGUI/LiveEvent/RewardItemCell";
        #endregion

        #region Live画面
        /// <summary>
        /// Live演奏のプレイヤー制御処理Path
        /// </summary>
        public static readonly string LivePerformancePlayer = "Default/Prefabs/2DGUI/LivePerformance/LivePerformancePlayer";

        /// <summary>
        /// Liveチュートリアル演奏のプレイヤー制御処理Path
        /// </summary>
        public static readonly string LivePerformanceTutorialPlayer = "Default/Prefabs/2DGUI/LivePerformance/LivePerformanceTutorialPlayer";

        /// <summary>
        /// Live演奏のオートプレイヤー制御処理Path
        /// </summary>
        public static readonly string LivePerformanceAutoPlayer = "Default/Prefabs/2DGUI/LivePerformance/LivePerformanceAutoPlayer";

        /// <summary>
        /// Live画面表示に使用するUI類一式が入っているPrefabのPath
        /// </summary>
        public static readonly string LivePerformanceUI = "Default/Prefabs/2DGUI/LivePerformance/LivePerformanceUI";

        /// <summary>
        /// Liveエンジン表示に使用するUI類一式が入っているPrefabのPath
        /// </summary>
        public static readonly string LivePerformanceEngine = "Default/Prefabs/2DGUI/LivePerformance/LivePerformanceEngine";

        /// <summary>
        /// NoteLocus表示に使用するUI類一式が入っているPrefabのPath
        /// </summary>
        public static readonly string NoteLocusComputer = "Default/Prefabs/2DGUI/LivePerformance/NoteLocusComputer";

        /// <summary>
        /// ライブ中の操作用ヒットエリア
        /// </summary>
        public static readonly string NoteCaptureButton = "Default/Prefabs/2DGUI/LivePerformance/NoteCapturers/NoteCaptureButton";

        /// <summary>
        /// Transparent capturer variant, in the same NoteCapturers folder as NoteCaptureButton
        /// above and the invisible capturer below.
        /// </summary>
        public static readonly string TransparentNoteCapturer = "Default/Prefabs/2DGUI/LivePerformance/NoteCapturers/TransparentNoteCapturer";

        /// <summary>
        /// Invisible capturer variant. The three capturer fields differ only in their last segment,
        /// so changing the NoteCapturers folder means editing all three strings.
        /// </summary>
        public static readonly string InvisibleNoteCapturer = "Default/Prefabs/2DGUI/LivePerformance/NoteCapturers/InvisibleNoteCapturer";

        /// <summary>
        /// 一時停止画面表示に使用するUI類一式が入っているPrefabのPath
        /// </summary>
        public static readonly string LivePerformancePauseDialogContent = "Default/Prefabs/2DGUI/LivePerformance/PauseDialogContent";

        /// <summary>
        /// ロングノート描画用Prefab
        /// </summary>
        public static readonly string LongNoteBand = "Default/Prefabs/2DGUI/LivePerformance/LongNoteBand";

        /// <summary>
        /// 同期ノーツ描画用Prefab
        /// </summary>
        public static readonly string SynchroNoteBand = "Default/Prefabs/2DGUI/LivePerformance/SynchroNoteBand";

        /// <summary>
        ///  モニターのムービーマネージャコンポーネントが入ったPrefabのPath
        /// </summary>
        public static readonly string MonitorMovieManager = "Default/Prefabs/2DGUI/LivePerformance/Monitor/MonitorMovieManager";

        /// <summary>
        /// ライブモニター
        /// </summary>
        public static readonly string Monitor = "Default/Prefabs/2DGUI/LivePerformance/Monitor/Monitor";

        ///共通ライブエラーダイアログPath
        public static readonly string LiveCommonDialogItemPath = "Default/Prefabs/2DGUI/LivePerformance/LiveCommonDialogItem";

        #endregion

        /// <summary>
        /// Still画像Path
        /// </summary>
        public static readonly string StillThumbnailPath = "Default/Prefabs/2DGUI/Idol/Still";

        /// <summary>
        /// 背景画像Path
        /// </summary>
        public static readonly string BackgroundThumbnailPath = "Default/Prefabs/2DGUI/Idol/BackgroundThumbnail";

        /// <summary>
        /// 背景画像変更確認ダイアログPath
        /// </summary>
        public static readonly string BackgroundChangeConfirmDialogItemPath = "Default/Prefabs/2DGUI/Idol/BackgroundChangeConfirmDialogItem";

        /// <summary>
        /// アイドルスーツセルPath
        /// </summary>
        public static readonly string IdolSuitCellPath = "Default/Prefabs/2DGUI/Idol/IdolSuitCell";

        #region ダイアログPath
        /// <summary>
        /// 共通ダイアログ
        /// </summary>
        public static readonly string CommonDialogPath = "Default/Prefabs/2DGUI/Common/Dialog/CommonDialog";

        /// <summary>
        /// 全画面ダイアログ
        /// </summary>
        public static readonly string FullScreenDialogPath = "Default/Prefabs/2DGUI/Common/Dialog/FullScreenDialog";

        /// <summary>
        /// お知らせトリガー
        /// </summary>
        public static readonly string InfoTriggerDialogPath = "Default/Prefabs/2DGUI/Common/Dialog/InfoTriggerDialog";

        /// <summary>
        /// 受取ダイアログ
        /// </summary>
        public static readonly string RewardDialogPath = "Default/Prefabs/2DGUI/Common/Dialog/RewardDialog";
        #endregion

        #region ショッピングPath
        /// <summary>
        /// ペイントレー画面
        /// </summary>
        public static readonly string ShopPrePay = "Default/Prefabs/2DGUI/Shop/PrePay";

        /// <summary>
        /// ショップメインダイアログアイテム
        /// </summary>
        public static readonly string ShopDialogItemPath = "Default/Prefabs/2DGUI/Common/DialogItem/ShopDialogItem";

        /// <summary>
        /// ショップメインダイアログアイテム(簡体)
        /// </summary>
        public static readonly string ShopDialogItemPathZHS = "Default/Prefabs/2DGUI/Common/DialogItem/ShopDialogItemZHS";

        /// <summary>
        /// 課金ダイアログアイテム
        /// </summary>
        public static readonly string ShopPurchaseDialogItemPath = "Default/Prefabs/2DGUI/Common/DialogItem/ShopPurchaseDialogItem";

        /// <summary>
        /// 課金成功ダイアログアイテム
        /// </summary>
        public static readonly string ShopPurchaseResultDialogItemPath = "Default/Prefabs/2DGUI/Common/DialogItem/ShopPurchaseResultDialogItem";

        /// <summary>
        /// 課金失敗ダイアログアイテム
        /// </summary>
        public static readonly string ShopPurchaseFailureDialogItemPath = "Default/Prefabs/2DGUI/Common/DialogItem/ShopPurchaseFailureDialogItem";

        /// <summary>
        /// 仮想通貨詳細ダイアログアイテム
        /// </summary>
        public static readonly string VirtualMoneyHistoryDialogItemPath = "Default/Prefabs/2DGUI/Common/DialogItem/VirtualMoneyHistoryDialogItem";

        /// <summary>
        /// ショップセルPath
        /// </summary>
        public static readonly string ShopItemPath = "Default/Prefabs/2DGUI/Shop/ShopItem";

        /// <summary>
        /// ショップ制限アイテムセルPath
        /// </summary>
        public static readonly string ShopLimitItemPath = "Default/Prefabs/2DGUI/Shop/ShopLimitItem";

        /// <summary>
        /// メダルショップダイアログアイテム
        /// </summary>
        public static readonly string MedalShopDialogItemPath = "Default/Prefabs/2DGUI/Common/DialogItem/MedalShopDialogItem";

        /// <summary>
        /// プレゼントボックス警告ダイアログアイテム
        /// </summary>
        public static readonly string PresentBoxAlertDialogItemPath = "Default/Prefabs/2DGUI/Shop/PresentBoxAlertDialogItem";

        /// <summary>
        /// 課金ダイアログアイテム（複数回毎）
        /// </summary>
        public static readonly string ShopPurchaseMultiDialogItemPath = "Default/Prefabs/2DGUI/Common/DialogItem/ShopPurchaseMultiDialogItem";

        /// <summary>
        /// 課金履歴ダイアログアイテム（一覧）
        /// </summary>
        public static readonly string HistoryListDialogItemPath = "Default/Prefabs/2DGUI/Common/DialogItem/HistoryListDialogItem";

        /// <summary>
        /// 課金履歴ダイアログアイテム（詳細）
        /// </summary>
        public static readonly string HistoryDetailDialogItemPath = "Default/Prefabs/2DGUI/Common/DialogItem/HistoryDetailDialogItem";

        /// <summary>
        /// 年齢入力ダイアログアイテム
        /// </summary>
        public static readonly string AgeInputDialogItemPath = "Default/Prefabs/2DGUI/Shop/AgeInputDialogItem";

        /// <summary>
        /// 年齢確認ダイアログアイテム
        /// </summary>
        public static readonly string AgeConfirmDialogItemPath = "Default/Prefabs/2DGUI/Shop/AgeConfirmDialogItem";
        #endregion

        #region 編成編集
        /// <summary>
        /// Deck name change dialog item under CardList. Its folder segment reads Dialogitem, and
        /// any edit must keep the string identical to the asset location, character for character.
        /// </summary>
        public static readonly string DeckNameChangeDialogItem = "Default/Prefabs/2DGUI/CardList/Dialogitem/DeckNameChangeDialogItem";
        #endregion

        #region Gacha
        /// <summary>
        /// Touch prefab for the gacha animation. Every Gacha entry sits directly in the Gacha
        /// folder with no DialogItem subfolder, and none of them carries a summary comment.
        /// </summary>
        public static readonly string GachaAnimationTouchPath = "Default/Prefabs/2DGUI/Gacha/GachaAnimationTouch";
        /// <summary>
        /// Drop rate dialog item for gacha.
        /// </summary>
        public static readonly string GachaDropRateDialogItemPath = "Default/Prefabs/2DGUI/Gacha/GachaDropRateDialogItem";
        /// <summary>
        /// Draw confirmation dialog item for gacha.
        /// </summary>
        public static readonly string GachaDrawConfirmDialogItemPath = "Default/Prefabs/2DGUI/Gacha/GachaDrawConfirmDialogItem";
        /// <summary>
        /// Idol selection dialog item for gacha.
        /// </summary>
        public static readonly string GachaIdolSelectDialogItemPath = "Default/Prefabs/2DGUI/Gacha/GachaIdolSelectDialogItem";
        /// <summary>
        /// Story dialog item, the last of the five Gacha paths.
        /// </summary>
        public static readonly string GachaStoryDialogItemPath = "Default/Prefabs/2DGUI/Gacha/GachaStoryDialogItem";
        #endregion

        #region Card Extraction
        /// <summary>
        /// 強化アイテムセルPath
        /// </summary>
        public static readonly string PowerupItemCellPath = "Default/Prefabs/2DGUI/Card/PowerupItemCell";

        /// <summary>
        /// 強化確認ダイアログアイテムPath
        /// </summary>
        public static readonly string PowerupConfirmDialogItemPath = "Default/Prefabs/2DGUI/CardList/DialogItem/PowerupConfirmDialogItem";

        /// <summary>
        /// 衣装交換確認ダイアログPath
        /// </summary>
        public static readonly string MedalExchangeConfirmDialogItemPath = "Default/Prefabs/2DGUI/CardList/DialogItem/MedalExchangeConfirmDialogItem";

        /// <summary>
        /// 衣装交換結果ダイアログPath
        /// </summary>
        public static readonly string MedalExchangeResultDialogItemPath = "Default/Prefabs/2DGUI/CardList/DialogItem/MedalExchangeResultDialogItem";

        /// <summary>
        /// グレードアップ確認ダイアログアイテムPath
        /// </summary>
        public static readonly string GradeupConfirmDialogItemPath = "Default/Prefabs/2DGUI/CardList/DialogItem/GradeupConfirmDialogItem";

        /// <summary>
        /// 編成カード入れ替えダイアログアイテム
        /// </summary>
        public static readonly string SwapDeckCardDialogItemPath = "Default/Prefabs/2DGUI/CardList/DialogItem/SwapDeckCardDialogItem";

        /// <summary>
        /// カード詳細ダイアログアイテム
        /// </summary>
        public static readonly string CardDetailDialogItemPath = "Default/Prefabs/2DGUI/CardList/DialogItem/CardDetailDialogItem";

        /// <summary>
        /// Cell for a card on the content board. The five ContentBoard entries live in Card, not in
        /// CardList/DialogItem like the confirm and detail dialog items above.
        /// </summary>
        public static readonly string ContentBoardCardCellPath = "Default/Prefabs/2DGUI/Card/ContentBoardCardCell";
        /// <summary>
        /// Main ContentBoard dialog item, kept beside its cells in the Card folder.
        /// </summary>
        public static readonly string ContentBoardDialogItemPath = "Default/Prefabs/2DGUI/Card/ContentBoardDialogItem";
        /// <summary>
        /// Flow cell prefab for the content board.
        /// </summary>
        public static readonly string ContentBoardFlowCellPath = "Default/Prefabs/2DGUI/Card/ContentBoardFlowCell";
        /// <summary>
        /// Cell prefab for a required item on the content board.
        /// </summary>
        public static readonly string ContentBoardRequiredItemCellPath = "Default/Prefabs/2DGUI/Card/ContentBoardRequiredItemCell";
        /// <summary>
        /// Confirmation dialog item for the content board. Unlike the other confirm dialogs in this
        /// region, it is not under CardList/DialogItem.
        /// </summary>
        public static readonly string ContentBoardConfirmDialogItemPath = "Default/Prefabs/2DGUI/Card/ContentBoardConfirmDialogItem";

        /// <summary>
        /// 絵札解放演出
        /// </summary>
        public static readonly string ThumbnailResultDialogItemPath = "Default/Prefabs/2DGUI/Card/UnlockResult/ThumbnailResultDialogItem";
        /// <summary>
        /// Card step result dialog item, sharing the Card/UnlockResult subfolder with
        /// ThumbnailResultDialogItem above.
        /// </summary>
        public static readonly string CardStepResultDialogItemPath = "Default/Prefabs/2DGUI/Card/UnlockResult/CardStepResultDialogItem";

        /// <summary>
        /// Card image unlock effect dialog. It sits directly in Card rather than UnlockResult, and
        /// its name ends in Dialog rather than DialogItem.
        /// </summary>
        public static readonly string CardImageUnlockEffectDialogPath = "Default/Prefabs/2DGUI/Card/CardImageUnlockEffectDialog";
        #endregion

        #region InfoTrigger
        /// <summary>
        /// お知らせトリガーの共通ダイアログの遷移先
        /// </summary>
        public static readonly string InfoTriggerCommonDialogItemPath = "Default/Prefabs/2DGUI/Common/InfoTrigger/InfoTriggerCommonDialogItem";
        /// <summary>
        /// Live2D variant of the common info trigger dialog item above, in the same InfoTrigger
        /// folder. The two paths differ only by the Live2D part of the name.
        /// </summary>
        public static readonly string InfoTriggerCommonLive2DDialogItemPath = "Default/Prefabs/2DGUI/Common/InfoTrigger/InfoTriggerCommonLive2DDialogItem";

        /// <summary>
        /// お知らせトリガーのユーザ誕生日ダイアログの遷移先
        /// </summary>
        public static readonly string InfoTriggerUserBirthdayDialogItemPath = "Default/Prefabs/2DGUI/Common/InfoTrigger/UserBirthdayDialogItem";

        /// <summary>
        /// お知らせトリガーのアイドル誕生日ダイアログの遷移先
        /// </summary>
        public static readonly string InfoTriggerIdolBirthdayDialogItemPath = "Default/Prefabs/2DGUI/Common/InfoTrigger/IdolBirthdayDialogItem";

        /// <summary>
        /// レビュー誘導ダイアログ
        /// </summary>
        public static readonly string ReviewInductionDialogItemPath = "Default/Prefabs/2DGUI/Common/InfoTrigger/ReviewInductionDialogItem";
        /// <summary>
        /// iOS review dialog, placed beside ReviewInductionDialogItem. This prefab is named Dialog
        /// rather than DialogItem, and the field name follows that.
        /// </summary>
        public static readonly string ReviewInductionIOSDialogPath = "Default/Prefabs/2DGUI/Common/InfoTrigger/ReviewInductionIOSDialog";

        /// <summary>
        /// イベントログインボーナスダイアログ
        /// </summary>
        public static readonly string EventLoginBonusDialogItemPath = "Default/Prefabs/2DGUI/Common/InfoTrigger/EventLoginBonusDialogItem";
        #endregion

        #region Album
        /// <summary>
        /// アルバム詳細ダイアログアイテム
        /// </summary>
        public static readonly string AlbumDetailDialogItemPath = "Default/Prefabs/2DGUI/Album/AlbumDetailDialogItem";
        #endregion

        #region Setting
        /// <summary>
        /// ユーザ情報画面ダイアログアイテム
        /// </summary>
        public static readonly string UserDetailDialogItemPath = "Default/Prefabs/2DGUI/Settings/UserDetailDialogItem";

        /// <summary>
        /// ユーザ情報画面->各種入力ダイアログアイテム
        /// </summary>
        public static readonly string ProfileInputDialogItemPath = "Default/Prefabs/2DGUI/Settings/ProfileInputDialogItem";

        /// <summary>
        /// 誕生日入力ダイアログ
        /// </summary>
        public static readonly string BirthDayInputDialogItemPath = "Default/Prefabs/2DGUI/Settings/BirthDayInputDialogItem";

        /// <summary>
        /// 誕生日確認ダイアログ
        /// </summary>
        public static readonly string BirthDayConfirmDialogItemPath = "Default/Prefabs/2DGUI/Settings/BirthDayConfirmDialogItem";

        /// <summary>
        /// 言語選択ダイアログアイテム
        /// </summary>
        public static readonly string LanguageDialogItemPath = "Default/Prefabs/2DGUI/Settings/LanguageDialogItem";

        /// <summary>
        /// 所持一覧ダイアログアイテム
        /// </summary>
        public static readonly string UserItemListDialogItemPath = "Default/Prefabs/2DGUI/Settings/UserItemListDialogItem";

        /// <summary>
        /// 関連サイト一覧ダイアログアイテム
        /// </summary>
        public static readonly string RelatedSitesListDialogItemPath = "Default/Prefabs/2DGUI/Settings/RelatedSitesListDialogItem";

        /// <summary>
        /// ヘルプ一覧ダイアログアイテム
        /// </summary>
        public static readonly string HelpListDialogItemPath = "Default/Prefabs/2DGUI/Settings/HelpListDialogItem";

        /// <summary>
        /// ヘルプ詳細ダイアログアイテム
        /// </summary>
        public static readonly string HelpDetailDialogItemPath = "Default/Prefabs/2DGUI/Settings/HelpDetailDialogItem";

        /// <summary>
        /// ライブ設定選択画面
        /// </summary>
        public static readonly string LiveSettingsDialogItemPath = "Default/Prefabs/2DGUI/Settings/LiveSettingsDialogItem";

        /// <summary>
        /// ライブ設定位置調整画面
        /// </summary>
        public static readonly string LiveSettingsTimingDialogItemPath = "Default/Prefabs/2DGUI/Settings/LiveSettingsTimingDialogItem";

        /// <summary>
        /// ゲーム設定画面
        /// </summary>
        public static readonly string GameSettingsDialogItemPath = "Default/Prefabs/2DGUI/Settings/GameSettingsDialogItem";

        /// <summary>
        /// お問い合わせダイアログアイテム
        /// </summary>
        public static readonly string ContactDialogItemPath = "Default/Prefabs/2DGUI/Settings/ContactDialogItem";

        /// <summary>
        /// よくあるお問合わせ
        /// </summary>
        public static readonly string CommonContactDialogItemPath = "Default/Prefabs/2DGUI/Settings/CommonContactDialogItem";

        /// <summary>
        /// よくある質問
        /// </summary>
        public static readonly string FaqDialogItemPath = "Default/Prefabs/2DGUI/Settings/FaqDialogItem";

        /// <summary>
        /// 保護者の方へ大切なお知らせ
        /// </summary>
        public static readonly string CheckChildMessageDialogItemPath = "Default/Prefabs/2DGUI/Settings/CheckChildMessageDialogItem";
        #endregion

        #region Live2D
        /// <summary>
        /// Live2D グローバルモデルPrefabのパス
        /// </summary>
        public static readonly string Live2DBasePrefabPath = "Default/Prefabs/Live2D/IdolModel";
        #endregion

        #region Loading
        /// <summary>
        /// Loadingプレハブ
        /// </summary>
        public static readonly string LoadingPrefabPath = "Default/Prefabs/2DGUI/Common/Loading/Loading";

        /// <summary>
        /// Downloadプレハブ
        /// </summary>
        public static readonly string DownloadPrefabPath = "Default/Prefabs/2DGUI/Common/Loading/Download";
        #endregion

        #region Effect
        /// <summary>
        /// エフェクト
        /// </summary>
        public static readonly string EffectPath = "Default/Prefabs/Effects/Common/Prefabs/02110200";
        #endregion

        /// <summary>
        /// システム画像Path
        /// </summary>
        public static readonly string SystemBackgroundMaterialPath = "System/Common/Materials/BlockStarAnimImage";

        #region OffscreenRendering
        /// <summary>
        /// テクスチャへ描画するためのUI描画制御クラスを取得するため用のPrefab
        /// </summary>
        public static readonly string UIOffscreenRenderingPath = "Default/Prefabs/2DGUI/Common/UIOffscreenRendering";
        #endregion
    }

}
