/*
 * Fades a full-screen CanvasGroup out before a scene load and back in afterwards, then clears the
 * asset cache. Alpha is driven by the shared deltatime: it rises during the out phase, holds at 1
 * until the manager is ready, then falls. When the fade-in finishes, the transition destroys its
 * own GameObject.
 */
using Jigbox.SceneTransition;
using UnityEngine;

namespace Penguin.Extends
{
	public class PenguinBaseTransition : BaseSceneTransitionController
	{
		protected override void OnFinishSceneLoad()
		{
			// Passes whether the next scene is the title, and hands the base finish step to
			// ClearAll as its callback instead of calling it here.
			Loader.AssetCache.ClearAll(nextSceneName == SceneInfo.Title.Name, base.OnFinishSceneLoad);
		}
	}
	
	public class PenguinFadeTransition : PenguinBaseTransition
	{
		[SerializeField]
		private CanvasGroup group;
		
		public const float FadeOutTime = 0.5f;
		public const float FadeInTime = 0.5f;

		protected override void OnAwake()
		{
			base.OnAwake();
			group.alpha = 0;
		}

		protected override void SceneOutTransition()
		{
			deltatime += Time.deltaTime;

			// At 60 fps deltatime grows by about 0.0167 per frame, so alpha reaches 0.5 after 15
			// frames and 1 after about 30.
			group.alpha = Mathf.Clamp01(deltatime / FadeOutTime);

			if (deltatime >= FadeOutTime)
			{
				NoticeMessageFinishOutTransition();
				group.alpha = 1;
				deltatime = 0;
				state = State.Hold;
			}
		}

		protected override void WaitInTransition()
		{
			if (SceneTransitionManager.Instance.IsReadyInTransition == true)
			{
				state = State.SceneInTransition;
			}
		}

		protected override void SceneInTransition()
		{
			deltatime += Time.deltaTime;
			
			group.alpha = Mathf.Clamp01(1 - (deltatime / FadeInTime));

			if (deltatime >= FadeInTime)
			{
				state = State.None;
				deltatime = 0;
				NoticeMessageFinishInTransition();
				Destroy(gameObject);
			}
		}

		protected override void OnFinishSceneLoad()
		{
			// Restarts the timer so the fade-in measures from the moment loading finished.
			deltatime = 0;

			base.OnFinishSceneLoad();
		}
	}
}
