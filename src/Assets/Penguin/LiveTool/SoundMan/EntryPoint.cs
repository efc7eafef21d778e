/*
 * Entry point for the sound-man player scene. OnAwake switches to full refresh rate, loads the
 * difficulty cue sheets and turns off the sound system's automatic pause. LoadAssets then chains
 * loading steps: the player prefab is instantiated, its effect timeline loads, then its
 * before-live assets, and a coroutine waits for those before starting playback. OnLeaveScene
 * undoes the awake settings, unloads sound and re-enables the front canvas cameras before the base
 * handling.
 */
using Penguin.DM;
using Penguin.DM.Dbapi;
using Penguin.View.Common.Canvas;
using System.Collections;
using UnityEngine;

namespace Penguin.LiveTool.SoundMan
{
	public class EntryPoint : View.EntryPointBase
	{
		private SoundManPlayer player;
		private IAsyncOperation beforeLiveAsyncOperation;

		private string playerPrefabPath = "SoundMan/SoundManPlayer";

		protected override void OnAwake()
		{
			SystemUtility.UseFullRefreshRate();
			// These cue sheets are unloaded again in OnLeaveScene.
			SingletonMonoBehaviour<Sound>.Instance.Load(LiveLogicDM.LiveDifficultyCueInfoList);

			SoundManDebugMenu soundManDebugMenu = new SoundManDebugMenu();

			// Set back to true when leaving the scene.
			SingletonMonoBehaviour<Sound>.Instance.IsAutoApplicationPauseEnabled = false;
		}

		protected override IAsyncOperation LoadAssets()
		{
			return global::Penguin.Loader.AssetLoader.LoadAsync<SoundManPlayer>(playerPrefabPath, prefab =>
			{
				player = Instantiate(prefab);
				// Each stage starts inside the previous stage's callback, so the before-live load
				// begins only after the effect timeline is loaded.
				AddAsyncOperation(player.LoadEffectTimelineAsync(() =>
				{
					// Kept in a field so WaitForAsyncOperationAndPlay can poll it.
					beforeLiveAsyncOperation = player.LoadBeforeLiveAssetsAsync(null);
					AddAsyncOperation(beforeLiveAsyncOperation);
					StartCoroutine(WaitForAsyncOperationAndPlay());
				}));
			}, null);
		}

		protected override void OnEscapeSceneEvent()
		{

		}

		protected override void OnLeaveScene(string sceneName)
		{
			// Stops looping before sound is unloaded below.
			player.IsLooping = false;
			SystemUtility.UseHalfRefreshRate();
			SingletonMonoBehaviour<Sound>.Instance.SetStartTime(SoundCategory.LiveMusic, 0);
			SingletonMonoBehaviour<Sound>.Instance.Unload(LiveLogicDM.LiveDifficultyCueInfoList);
			SingletonMonoBehaviour<Sound>.Instance.UnloadAll();
			SingletonMonoBehaviour<Sound>.Instance.IsAutoApplicationPauseEnabled = true;
			SingletonMonoBehaviour<Sound>.Instance.BgmCueSheetAutoUnloadEnabled = true;

			// The true argument includes inactive children, so cameras switched off on inactive
			// objects are found and enabled too.
			Camera fcamera = FindObjectOfType<ForefrontCanvas>().gameObject.GetComponentInChildren<Camera>(true);
			Camera scamera = FindObjectOfType<SemifrontCanvas>().gameObject.GetComponentInChildren<Camera>(true);

			if (fcamera != null)
				fcamera.enabled = true;

			if (scamera != null)
				scamera.enabled = true;

			base.OnLeaveScene(sceneName);
		}

		private IEnumerator WaitForAsyncOperationAndPlay()
		{
			// Checks once per frame until the before-live assets are loaded.
			while (!beforeLiveAsyncOperation.IsDone)
			{
				yield return null;
			}

			// Playback runs as its own coroutine started from this one.
			StartCoroutine(player.Play());
		}
	}
}
