/*
 * Runs the same timed alpha fade as PenguinFadeTransition, and also shows the UI through a render
 * texture. uiCamera draws into a screen-sized RenderTexture, which renderImage displays. When the
 * fade-out ends, the shared renderTextureCamera clears to solid white. That setting is reset once
 * the fade-in may begin, and the texture is released when the transition destroys itself.
 */
using Jigbox.SceneTransition;
using UnityEngine;
using UnityEngine.UI;

namespace Penguin.Extends
{
	public class TipsFadeTransition : PenguinBaseTransition
	{
		public const float FadeOutTime = 0.5f;
		public const float FadeInTime = 0.5f;
		
		[SerializeField]
		private Camera uiCamera;
		
		[SerializeField]
		private Camera renderTextureCamera;
		
		[SerializeField]
		private CanvasGroup group;
		
		[SerializeField]
		private RawImage renderImage;
		
		private RenderTexture targetTexture;

		protected override void OnAwake()
		{
			base.OnAwake();
			group.alpha = 0;
			// The size is taken once at wake time, so it tracks the screen resolution only as it
			// was then.
			targetTexture = new RenderTexture(Screen.width, Screen.height, 0);
			uiCamera.targetTexture = targetTexture;
			renderImage.texture = targetTexture;
			renderTextureCamera.clearFlags = CameraClearFlags.Depth;
		}

		protected override void SceneOutTransition()
		{
			deltatime += Time.deltaTime;

			group.alpha = Mathf.Clamp01(deltatime / FadeOutTime);

			if (deltatime >= FadeOutTime)
			{
				NoticeMessageFinishOutTransition();
				group.alpha = 1;
				deltatime = 0;
				state = State.Hold;
				
				// SceneTransition에서 공통으로 쓰이는 texture camera(renderTextureCamera)에 RT를 쓰는 조건을 추가
				renderTextureCamera.clearFlags = CameraClearFlags.SolidColor;
				renderTextureCamera.backgroundColor = Color.white;
			}
		}

		protected override void WaitInTransition()
		{
			if (SceneTransitionManager.Instance.IsReadyInTransition == true)
			{
				state = State.SceneInTransition;
				// Goes back to depth-only clearing, undoing the solid white clear set when the
				// fade-out ended.
				renderTextureCamera.clearFlags = CameraClearFlags.Depth;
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
				
				// Detaches the camera before releasing, so it no longer targets the freed texture;
				// the null check stops a second release.
				if (targetTexture != null)
				{
					uiCamera.targetTexture = null;
					targetTexture.Release();
					targetTexture = null;
				}
				Destroy(gameObject);
			}
		}

		protected override void OnFinishSceneLoad()
		{
			deltatime = 0;

			base.OnFinishSceneLoad();
		}
	}
}
