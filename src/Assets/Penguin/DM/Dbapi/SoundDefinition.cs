/*
 * Maps readable field names to the string IDs of background music and sound effects, with each
 * line's Japanese comment naming the screen or moment it is for. The IDs are digit strings grouped
 * by their leading digits. The values 1 and 2 sit alone below the rest, and the 1xx entries are
 * the music tracks for home, gacha, live result and birthday. The 1xxx block covers common
 * interface and home sounds, and the 2xxx to 4xxx blocks follow screens such as card, story,
 * gacha, live, result, setting, album and birthday. Within the live result block, for example, the
 * score rank sounds run from E at 3005 up to S at 3010. The class holds nothing but these fields,
 * with no methods and no mutable state.
 */
namespace Penguin.DM.Dbapi
{
	/// <summary>
	/// The fields are static readonly rather than const, so callers read their values from this
	/// class at run time and the values are not copied into other assemblies at compile time. A
	/// changed value therefore reaches callers without recompiling them. Strings compare by content
	/// with ==, so two fields holding the same digits would be indistinguishable to any comparison
	/// against them; a new entry needs a digit string not used by any other field.
	/// </summary>
	public static class SoundDefinition
	{
		// 無音
		public static readonly string Empty = "1";

		// ダミー
		public static readonly string Dummy = "2";

		// ホーム（朝）
		public static readonly string BgmHomeMorning = "101";

		// ホーム（昼）
		public static readonly string BgmHomeNoon = "102";

		// ホーム（夜）
		public static readonly string BgmHomeEvening = "103";

		// ガチャTOP
		public static readonly string BgmGachaTop = "111";

		// ライブリザルト
		public static readonly string BgmLiveResult = "112";

		// 誕生日
		public static readonly string BgmBirthday = "113";

		// ガチャ演出中
		public static readonly string GachaDrawBgm = "114";

		// 決定
		public static readonly string CommonDecision = "1001";

		// 決定（開始決定）
		public static readonly string CommonDecisionStart = "1002";

		// キャンセル
		public static readonly string CommonCancel = "1003";

		// コンテンツ報酬受け取り
		public static readonly string CommonGetContent = "1004";

		// ロード時
		public static readonly string CommonLoading = "1005";

		// 決定（手順が続く時の決定）
		public static readonly string CommonDecisionMiddle = "1006";

		// コンテンツ報酬受け取り時の演出以降のメッセージ表示時
		public static readonly string CommonGetContentShowMessage = "1007";

		// コンテンツアイドルの背景演出
		public static readonly string CommonContentIdolBackgroundEffect = "1008";

		// アイドルとの好感度が上がった時
		public static readonly string CommonIdolLoveUp = "1009";

		// アイドルカード選択中
		public static readonly string CommonIdolCardSelect = "1101";

		// アイドルカード選択不可
		public static readonly string CommonIdolCardCannotSelect = "1102";

		// ログインボーナス押下
		public static readonly string CommonLoginBonusStamp = "1103";

		// ダイアログ&プルダウンリスト表示
		public static readonly string CommondDialogOpen = "1201";

		// ダイアログ&プルダウンリスト非表示
		public static readonly string CommondDialogClose = "1202";

		// 全画面ダイアログ
		public static readonly string FullScreenDialogOpen = "1203";

		// 閉じる
		public static readonly string FullScreenDialogClose = "1204";

		// タイトル画面タップ
		public static readonly string TitleTap = "1401";

		// ホーム画面でアイドル押下
		public static readonly string HomeTapIdol = "1601";

		// ホーム画面でアイドル押下(演出)
		public static readonly string HomeTapIdolEffect = "1602";

		// ログインボーナス押下(通常)
		public static readonly string LoginBonusNormal = "1603";

		// ログインボーナス押下(スペシャル)
		public static readonly string LoginBonusSpecial = "1604";

		// アイドル好感度ゲージ演出
		public static readonly string HomeIdolLoveGauge = "1605";

		// アイドル配信ダイアログ(表示)
		public static readonly string DownloadIdolPageEjection = "1611";

		// プレゼントボックス(表示)
		public static readonly string PresentBoxPageEjection = "1612";

		// お知らせ画面
		public static readonly string NoticePageEjection = "1621";

		// スチル画面
		public static readonly string StillPageEjection = "1631";

		// アルバム画面
		public static readonly string AlbumPageEjection = "1641";

		// タブ切り替え
		public static readonly string IdolChangeTab = "1801";

		// ビジュアルグレード毎
		public static readonly string IdolVisualGrade = "1802";

		// ON/OFF切り替え
		public static readonly string IdolOnOff = "1803";

		// ハートリンク演出
		public static readonly string IdolHeartLinkFlash = "1811";

		// カード強化 演出
		public static readonly string CardStepUpEffect = "2001";

		// カードコンテンツ初解放 演出
		public static readonly string CardContentUnlockEffect = "2002";

		// カードコンテンツ画面遷移演出
		public static readonly string CardContentPageEjection = "2003";

		// カード解放演出（アナザー）（ノーマル）
		public static readonly string CardContentAnothershotUnlockR = "2004";

		// カード解放演出（アナザー）（スペシャル）
		public static readonly string CardContentAnothershotUnlockSr = "2005";

		// カード解放演出（アナザー）（ウルトラレア）
		public static readonly string CardContentAnothershotUnlockUr = "2006";

		// 演出（スキル獲得アビリティー上昇時演出）
		public static readonly string CardContentAbilityUp = "2007";

		// ストーリー初解放 演出
		public static readonly string StoryContentUnlockEffect = "2101";

		// ストーリー クリア 初回 演出
		public static readonly string StoryClearEffect = "2102";

		// ストーリー 次へ
		public static readonly string StoryNextWord = "2103";

		// カメラ入射 演出
		public static readonly string GachaCameraReady = "2201";

		// うるとらスターの回転入射 演出
		public static readonly string GachaSingleStarRotate = "2202";

		// まるちスターの回転入射 演出
		public static readonly string GachaMultiStarRotate = "2203";

		// ノーマル想起演出
		public static readonly string GachaRFinder = "2204";

		// スペシャル想起演出
		public static readonly string GachaSrFinder = "2205";

		// ウルトラレア想起演出(ボイス)
		public static readonly string GachaUrVoicePlay = "2206";

		// ノーマル結果演出
		public static readonly string GachaRResult = "2207";

		// スペシャル結果演出
		public static readonly string GachaSrResult = "2208";

		// ウルトラレア結果演出
		public static readonly string GachaUrResult = "2209";

		// ウルトラレア結果演出 星のみ
		public static readonly string GachaResultStarShow = "2210";

		// レアリティブレイク演出
		public static readonly string GachaRarityBreak = "2211";

		// アップ演出
		public static readonly string PowerUpEffect = "2401";

		// グレード出現
		public static readonly string GradeUpEffect = "2402";

		// A.Sの「☆」回転のみ
		public static readonly string CardAnotherShot = "2403";

		// デッキ表示
		public static readonly string DeckPageEjection = "2404";

		// 多段階加算演出
		public static readonly string PowerUpChangeAmount = "2405";

		// 楽曲スクロール
		public static readonly string LivePrepareSelectMusicScroll = "2501";

		// オートモードボタン押下
		public static readonly string LivePrepareAutoMode = "2601";

		// デッキタップ
		public static readonly string LivePrepareUserDeck = "2602";

		// ライブ達成報酬タップ
		public static readonly string LiveAchievementRewardEffect = "2603";

		// ダメージ演出
		public static readonly string LiveDamage = "2801";

		// ライブ失敗演出
		public static readonly string LiveGameOver = "2802";

		// ランクアップエフェクト
		public static readonly string LiveRankUp = "2803";

		// 開始前
		public static readonly string LiveBefore = "2804";

		// フルコンボ演出
		public static readonly string LiveFullCombo = "2805";

		// パーフェクトフルコンボ演出
		public static readonly string LiveFullPerfect = "2806";

		// ライブクリア演出
		public static readonly string LiveGameClear = "2807";

		// ライブカットイン演出(ノーマル)
		public static readonly string LiveCutInN = "2808";

		// ライブカットイン演出(スペシャル)
		public static readonly string LiveCutInR = "2809";

		// - ライブカットイン演出(スーパーSP) -
		public static readonly string LiveCutInSr = "2810";

		// ライブカットイン演出(UR)
		public static readonly string LiveCutInUr = "2811";

		// 終了後
		public static readonly string LiveAfter = "2812";

		// ライブカットイン演出(スペシャル)
		public static readonly string LiveCutInGradeR = "2813";

		// ライブカットイン演出(スーパースペシャル)
		public static readonly string LiveCutInGradeSr = "2814";

		// ライブカットイン演出(UR)
		public static readonly string LiveCutInGradeUr = "2815";

		// タイトル(LiveResultStart>タイトルSE)
		public static readonly string LiveResultPlayTitleEffect = "3001";

		// スコア加算
		public static readonly string LiveResultPlayScoreIncrement = "3002";

		// フルコンボ
		public static readonly string LiveResultPlayFullCombo = "3003";

		// ニューレコード
		public static readonly string LiveResultPlayNewRecord = "3004";

		// スコアランクE
		public static readonly string LiveResultPlayScoreRankE = "3005";

		// スコアランクD
		public static readonly string LiveResultPlayScoreRankD = "3006";

		// スコアランクC
		public static readonly string LiveResultPlayScoreRankC = "3007";

		// スコアランクB
		public static readonly string LiveResultPlayScoreRankB = "3008";

		// スコアランクA
		public static readonly string LiveResultPlayScoreRankA = "3009";

		// スコアランクS
		public static readonly string LiveResultPlayScoreRankS = "3010";

		// 左フレームフェードアウト
		public static readonly string LiveResultPlaySlideOut = "3011";

		// OKボタン表示
		public static readonly string LiveResultPlayShowOkButton = "3012";

		// ページ開始演出
		public static readonly string LiveResultPlayerSlideIn = "3051";

		// EXP上昇
		public static readonly string LiveResultPlayerGetExp = "3052";

		// レベルアップ
		public static readonly string LiveResultPlayerLevelUp = "3053";

		// プレゼント獲得-プレミアムライフ
		public static readonly string LiveResultPlayerItemPremium = "3054";

		// プレゼント獲得-レアライフ
		public static readonly string LiveResultPlayerItemRare = "3055";

		// プレゼント獲得-強化素材
		public static readonly string LiveResultPlayerItemNormal = "3056";

		// OKボタンが表示される演出
		public static readonly string LiveResultPlayerShowOkButton = "3057";

		// 左フレームフェードアウト
		public static readonly string LiveResultPlayerSlideOut = "3058";

		// アイテム加算
		public static readonly string LiveResultPlayerItemBoost = "3059";

		// ページ開始演出
		public static readonly string LiveResultCardSlideIn = "3101";

		// カードに経験値加算
		public static readonly string LiveResultCardExpIncrement = "3102";

		// カードがレベルアップ
		public static readonly string LiveResultCardLevelUp = "3103";

		// OKボタンが表示される演出
		public static readonly string LiveResultCardShowOkButton = "3104";

		// ページ開始表示
		public static readonly string LiveResultIdolSlideIn = "3151";

		// アイドルの「好感度」が上がる演出
		public static readonly string LiveResultIdolLoveIncrement = "3152";

		// アイドルの「好感度」のレベルが上がった時の演出
		public static readonly string LiveResultIdolLoveLevelUp = "3153";

		// ON/OFF切り替え(補助表示SE)
		public static readonly string SettingGameSettingOnoff = "3201";

		// 並び替えダイヤログOPEN/CLOSE
		public static readonly string SortDialogOnoff = "3301";

		/// <summary>
		/// Unlike its neighbours this field has no Japanese comment, so its name is its only
		/// description. It opens the 34xx block, which AlbumFrame continues with 3402.
		/// </summary>
		public static readonly string AlbumCard = "3401";

		// フレーム
		public static readonly string AlbumFrame = "3402";

		// ON/OFF切り替え(補助表示SE)
		public static readonly string SettingLiveSettingOnoff = "3501";

		/// <summary>
		/// Pairs with SettingLiveSettingOnoff in the 35xx block. Its name follows the PageEjection
		/// pattern of entries such as NoticePageEjection at 1621 and DeckPageEjection at 2404.
		/// </summary>
		public static readonly string SettingLivePageEjection = "3502";

		// カードタップ拡大
		public static readonly string CardDetailDialogZoom = "4001";

		// ユーザー誕生日演出
		public static readonly string UserBirthdayStart = "4101";

		// アイドル誕生日演出
		public static readonly string IdolBirthdayStart = "4102";
	}
}
