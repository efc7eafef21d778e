/*
 * Entry point for the live preparation scene. On awake it binds the music select, supporter
 * select, music ranking and deck select views to itself, and it wires every back button to Back.
 * Asset loading merges the background texture load with the supporter and deck preloads into one
 * operation. Leaving the scene stops the music unless DisableBgmAutoStop was called after awake.
 */
using Jackpot;
using Penguin.DM;
using Penguin.DM.Dbapi;
using Penguin.Loader;
using Penguin.View.Common.Button;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

namespace Penguin.View.LivePrepare
{
	public class EntryPoint : EntryPointBase
	{
		[SerializeField]
		private BackButton[] backButtons;
		[SerializeField]
		private LiveMusicSelect musicSelect;
		[SerializeField]
		private LiveSupporterSelect supporterSelect;
		[SerializeField]
		private LiveMusicRanking musicRanking;
		[SerializeField]
		private LiveDeckSelect deckSelect;

		/// <summary>
		/// Set to true on every awake. If it is still true when the scene is left, the music
		/// category is stopped.
		/// </summary>
		private bool bgmAutoStop;

		public bool HasLoadedAnySubScene
		{
			get;
			set;
		}

		protected override bool DisableBgmUpdate
		{
			get
			{
				return true;
			}
		}

		public void DisableBgmAutoStop()
		{
			bgmAutoStop = false;
		}

		protected override void OnAwake()
		{
			bgmAutoStop = true;

			musicSelect.BindEntryPoint(this);
			supporterSelect.BindEntryPointBase(this);
			musicRanking.BindEntryPoint(this);
			deckSelect.BindEntryPointBase(this);
			foreach (var bb in backButtons)
			{
				bb.SetClickEvent(Back);
			}
		}

		protected override IAsyncOperation LoadAssets()
		{
			var operations = new List<IAsyncOperation>();
			operations.Add(AssetLoader.LoadAsync<Texture2D>(
							   LiveSelectDM.LiveSelectBackground,
							   tex =>
							   {
								   BackgroundImage = tex;
							   }));

			// ここでプリロドして置かないとロード中サンプルサウンドが再生されてしまう
			operations.Add(supporterSelect.PreLoadAssets());
			operations.Add(deckSelect.PreLoadAssets());
			return new MixedAsyncOperation(operations.ToArray());
		}

		protected override void OnLeaveScene(string sceneName)
		{
			base.OnLeaveScene(sceneName);
			// 終了処理
			if (bgmAutoStop)
			{
				// BGMをエントリーポイントの他のシーンへいくときの処理
				Sound.Instance.Stop(SoundCategory.Music, false);
			}
		}

		/// <summary>
		/// Calls to this method are compiled only when PENGUIN_DEBUG_MENU is defined. It toggles
		/// LiveLogicDM.IsOneSecMode with a 30-point IMGUI toggle.
		/// </summary>
		[Conditional("PENGUIN_DEBUG_MENU")]
		private void CustomDebug()
		{
			GUIStyle style = new GUIStyle(GUI.skin.toggle);
			style.fontSize = 30;
			LiveLogicDM.IsOneSecMode = GUILayout.Toggle(LiveLogicDM.IsOneSecMode, "1 Sec モード", style);
		}
	}
}
