/*
 * Plays the tutorial clear sequence: a sound and effect cue, a white flash, then the title logo
 * fading in while its blur shrinks and it scales down, then a title call before the callback. The
 * class extends GaussianBlur with logoTexture as source and a render texture as destination, and
 * logoImage shows that render texture, so blurSpreadSize changes appear on the logo. Setup must
 * run before PlayGameClearEffect, since it stores the player and creates the render texture and
 * effect object the coroutine uses.
 */
using System;
using System.Collections;
using Jigbox.Tween;
using Penguin.DM;
using Penguin.DM.Dbapi;
using Penguin.View.Common.Effect;
using UnityEngine;
using UnityEngine.UI;
using Image = UnityEngine.UI.Image;
using RawImage = UnityEngine.UI.RawImage;

namespace Penguin.View.LivePerformance
{
	public class TutorialAfterEffect : GaussianBlur
	{
		/// <summary>
		/// Hold after the title call; the whole sequence lasts at least 1 + 1.5 + 1 + 5 = 8.5
		/// seconds.
		/// </summary>
		private static readonly float GameClearEffectDuration = 5f;
		/// <summary>
		/// White with zero alpha, the start value of each fade.
		/// </summary>
		private static readonly Color AlphaColor = new Color(1f, 1f, 1f, 0f);

		private static readonly float WhiteOutFadeTime = 1.5f;
		private static readonly float TitleLogoFadeTime = 1f;
		private static readonly float TitleCallDuration = 1f;
		private static readonly float TutorialClearAisacToValue = 0.3f;
		private static readonly float TutorialWaitSeconds = 1f;
		private static readonly float BlurSpreadSizeFromValue = 2.2f;
		private static readonly float BlurSpreadSizeToValue = 0f;
		private static readonly float LogoScaleFromValue = 1.6f;
		private static readonly float LogoScaleToValue = 1.3f;

		private TutorialPlayer player;
		private bool isSkip;
		private RenderTexture renderTexture;
		
		[SerializeField]
		private Image fadeImage;

		[SerializeField]
		private Texture logoTexture;
		[SerializeField]
		private RawImage logoImage;
		
		[SerializeField]
		private Material blurMat;

		[SerializeField]
		private GameObject effectPrefab;
		private GameObject effectObject;

		public override Texture SourceTexture
		{
			get { return logoTexture; }
		}

		public override RenderTexture DestTexture
		{
			get { return renderTexture; }
		}

		public void Setup(TutorialPlayer player, Transform canvas)
		{
			this.player = player;

			fadeImage.transform.SetParent(canvas.transform, false);
			fadeImage.color = AlphaColor;
			logoImage.color = AlphaColor;
			fadeImage.gameObject.SetActive(false);
			logoImage.gameObject.SetActive(false);
			
			// The blur base setup runs first, then the blur material and a fixed 1136x640 ARGB32
			// destination that logoImage displays.
			Initialize();
			BlurMaterial = blurMat;
			renderTexture = new RenderTexture(1136, 640, 0, RenderTextureFormat.ARGB32);
			logoImage.texture = renderTexture;

			effectObject = Instantiate(effectPrefab);
			effectObject.transform.SetParent(transform, false);
			// Stays hidden until the white flash loop finishes.
			effectObject.gameObject.SetActive(false); 
		}

		public IEnumerator PlayGameClearEffect(Action endCallback)
		{
			// The LiveSe volume at the start is both the AISAC start value and the start of the
			// volume fade toward 0.3.
			var tutorialClearAisacFromValue = Sound.Instance.GetVolume(SoundCategory.LiveSe);
			Sound.Instance.SetAisac(SoundCategory.LiveSe, LiveLogicDM.AisacInfoAfterLiveSE.Name, tutorialClearAisacFromValue);
			Sound.Instance.Play(LiveLogicDM.CueInfoAfterLiveSE);
			player.AfterLiveEffectManager.PlayTutorialEffect();
			yield return new WaitForSeconds(TutorialWaitSeconds);

			fadeImage.gameObject.SetActive(true);
			logoImage.gameObject.SetActive(true);

			//フラッシュフェードイン
			var whiteOutStartTime = Time.timeSinceLevelLoad;
			var whiteOutEndTime = whiteOutStartTime + WhiteOutFadeTime;
			while (Time.timeSinceLevelLoad < whiteOutEndTime)
			{
				var progress = (Time.timeSinceLevelLoad - whiteOutStartTime) / TitleCallDuration;
				// Color.Lerp and Mathf.Lerp clamp progress to 1, so colour and volume stay at
				// white and 0.3 once progress reaches 1.
				fadeImage.color = Color.Lerp(AlphaColor, Color.white, progress);
				Sound.Instance.SetVolume(SoundCategory.LiveSe, Mathf.Lerp(tutorialClearAisacFromValue, TutorialClearAisacToValue, progress));
				yield return null;
			}
			effectObject.gameObject.SetActive(true); 

			//全面真っ白にして
			fadeImage.color = Color.white;

			//ロゴをフェードインして
			var titleLogoStartTime = Time.timeSinceLevelLoad;
			var titleLogoEndTime = titleLogoStartTime + TitleLogoFadeTime;
			blurSpreadSize = BlurSpreadSizeFromValue;

			// The scale tween runs on its own over the same second as the alpha and blur fade
			// below.
			var scalerTween = new TweenVector3();
			scalerTween.Duration = TitleLogoFadeTime;
			scalerTween.Begin = Vector3.one * LogoScaleFromValue;
			scalerTween.Final = Vector3.one * LogoScaleToValue;
			scalerTween.EasingType = EasingType.EaseOut;
			scalerTween.MotionType = Jigbox.Tween.MotionType.Circular;
			scalerTween.OnUpdate(t => logoImage.transform.localScale = t.Value);
			scalerTween.Start();

			while (Time.timeSinceLevelLoad < titleLogoEndTime)
			{
				var progress = (Time.timeSinceLevelLoad - titleLogoStartTime) / TitleLogoFadeTime;
				logoImage.color = Color.Lerp(AlphaColor, Color.white, progress);
				blurSpreadSize = Mathf.Lerp(BlurSpreadSizeFromValue, BlurSpreadSizeToValue, progress);
				yield return null;
			}
			
			//タイトルコールを鳴らしてタイトル完成
			Sound.Instance.Play(TutorialLiveDM.GetTitleCallVoiceCue());
			// End values are set explicitly because the loop can exit before progress reaches
			// exactly 1.
			logoImage.color = Color.white;
			blurSpreadSize = BlurSpreadSizeToValue;
			yield return new WaitForSeconds(GameClearEffectDuration);

			endCallback.NullSafeInvoke();
		}
	}
}
