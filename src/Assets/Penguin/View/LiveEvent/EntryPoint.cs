/*
 * Entry point of the live event scene. It binds the event's sub-views to itself and loads the
 * default event background together with the supporter and deck selection preloads. It also
 * toggles shared UI such as the title, the user status and the global menu. Music is stopped when
 * the scene is left, unless DisableBgmAutoStop was called during this scene's lifetime.
 */
using Penguin.DM;
using Penguin.DM.Dbapi;
using Penguin.Loader;
using Penguin.View.Common;
using Penguin.View.Common.Button;
using Penguin.View.LivePrepare;
using System.Collections.Generic;
using UnityEngine;

namespace Penguin.View.LiveEvent
{
	/// <summary>
	/// ライブイベントシーン
	/// </summary>
	public class EntryPoint : EntryPointBase
	{
		#region 変数
		/// <summary>
		/// 自動でBgmを停止するか
		/// </summary>
		private bool bgmAutoStop;
		#endregion

		#region 定数プロパティ
		/// <summary>
		/// BGMの自動更新を無効にするかどうか
		/// </summary>
		protected override bool DisableBgmUpdate { get { return true; } }
		#endregion
		#region シリアライズ変数
		/// <summary>シーンタイトル</summary>
		[SerializeField]
		private SceneTitle sceneTitle = default;
		/// <summary>ユーザーステータス</summary>
		[SerializeField]
		private UserStatus userStats = default;
		/// <summary>戻るボタン</summary>
		[SerializeField]
		private BackButton backButton = default;

		/// <summary>イベントトップ</summary>
		[SerializeField]
		private LiveEventTop liveEventTop = default;
		/// <summary>イベントランキング</summary>
		[SerializeField]
		private LiveEventRanking liveEventRanking = default;
		/// <summary>イベント報酬</summary>
		[SerializeField]
		private LiveEventReward liveEventReward = default;
		/// <summary>楽曲選択</summary>
		[SerializeField]
		private LiveEventMusicSelect liveEventMusicSelect = default;
		/// <summary>サポーター選択</summary>
		[SerializeField]
		private LiveEventSupporterSelect liveEventSupporterSelect = default;
		/// <summary>デッキ選択</summary>
		[SerializeField]
		private LiveEventDeckSelect liveEventDeckSelect = default;
		/// <summary>グローバルメニュー</summary>
		[SerializeField]
		private GameObject globalMenu = default;
		#endregion

		#region 公開メソッド
		/// <summary>
		/// タイトルを設定
		/// </summary>
		public void SetTitle(string title, string detail = null)
		{
			sceneTitle.SetTitle(title, detail);
		}
		/// <summary>
		/// ユーザステータスUIの表示切り替え
		/// </summary>
		public void SetActiveUserStatus(bool isActive)
		{
			userStats.gameObject.SetActive(isActive);
		}
		/// <summary>
		/// ユーザステータスUIを更新
		/// </summary>
		public void UpdateStatusUI()
		{
			userStats.UpdateStatusUI();
		}
		/// <summary>
		/// シーン終了時のBgm自動停止を無効にする
		/// </summary>
		public void DisableBgmAutoStop()
		{
			// Affects only the next OnLeaveScene, because OnAwake sets the flag back to true for
			// each new instance.
			bgmAutoStop = false;
		}
		#endregion

		#region プライベートメソッド
		/// <summary>
		/// 参照の設定、初期値の設定、シーンの初期化等をここで行います。
		/// </summary>
		protected override void OnAwake()
		{
			// Music auto-stop is on by default. Supporter and deck selection are bound through
			// BindEntryPointBase, and the other views through BindEntryPoint.
			bgmAutoStop = true;
			backButton.SetClickEvent(Back);
			liveEventTop.BindEntryPoint(this);
			liveEventRanking.BindEntryPoint(this);
			liveEventReward.BindEntryPoint(this);
			liveEventMusicSelect.BindEntryPoint(this);
			liveEventSupporterSelect.BindEntryPointBase(this);
			liveEventDeckSelect.BindEntryPointBase(this);
		}

		/// <summary>
		/// アセットのロード
		/// </summary>
		/// <returns>非同期アセットロードオペレーター</returns>
		protected override IAsyncOperation LoadAssets()
		{
			// The three loads run as one MixedAsyncOperation, and the background texture is stored
			// in BackgroundImage when it arrives.
			var liveOperations = new List<IAsyncOperation>();

			string background = LiveEventDM.GetDefaultBackgroundImage();
			liveOperations.Add(AssetLoader.LoadAsync<Texture2D>(background,
				(Texture2D tex) => { BackgroundImage = tex; }));
			liveOperations.Add(liveEventSupporterSelect.PreLoadAssets());
			liveOperations.Add(liveEventDeckSelect.PreLoadAssets());
			return new MixedAsyncOperation(liveOperations.ToArray());
		}

		protected override void OnLeaveScene(string sceneName)
		{
			// Base handling runs first, and then music is stopped unless auto-stop was disabled.
			base.OnLeaveScene(sceneName);
			if (bgmAutoStop)
			{
				Sound.Instance.Stop(SoundCategory.Music, false);
			}
		}
		/// <summary>
		/// サブシーンを開いたときの処理
		/// </summary>
		protected override void OnLoadSubScene(SubScene subScene)
		{
			// The global menu is shown only on the event top and music selection sub-scenes and is
			// hidden on all others.
			globalMenu.SetActive(subScene.Info == SubSceneInfo.LiveEventTop ||
				subScene.Info == SubSceneInfo.LiveEventMusicSelect);
		}
		#endregion

		#region デバッグ用プライベートメソッド
		/// <summary>
		/// カスタムデバッグ処理
		/// </summary>
		[System.Diagnostics.Conditional("PENGUIN_DEBUG_MENU")]
		private void CustomDebug()
		{
			// Calls to this method are compiled only when PENGUIN_DEBUG_MENU is defined. It draws
			// a toggle with font size 30 that flips LiveLogicDM.IsOneSecMode.
			var buttonStyle = new GUIStyle(GUI.skin.toggle) { fontSize = 30 };
			LiveLogicDM.IsOneSecMode = GUILayout
				.Toggle(LiveLogicDM.IsOneSecMode, "1 Sec モード", buttonStyle);
		}
		#endregion
	}
}
