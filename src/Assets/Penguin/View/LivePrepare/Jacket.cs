/*
 * Shows a song jacket and cross-fades from the previously shown texture to a newly loaded one.
 * ApplyImagePath loads at once only when no path was held yet. Otherwise the new path waits for
 * OnFocusCell, which copies the last texture into preImage, loads the new image and starts the
 * transition when the load finishes. OnUpdate then moves the material's _Range from 0 (pre-image
 * shown) to 1 (hidden) over transitionTimeSec.
 */
using Penguin.DM;
using Penguin.DM.Dbapi;
using Penguin.View.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Penguin.View.LivePrepare
{
	public class Jacket : AsyncImage
	{
		private static readonly string TransitionPropertyName = "_Range";

		private static readonly string TexturePropertyName = "_MainTex";

		[SerializeField]
		private RawImage preImage;

		// 遷移の時間
		[SerializeField]
		private float transitionTimeSec;
		// 遷移しようとしている築経過した時間[Sec]
		private float transitionPassedTimeSec;
		// 遷移中かどうか
		private bool transitionPlaying;
		// マテリアル
		private Material preImageMaterial;
		// 直前に表示していた画像
		private Texture lastShownImageTexture;
		// 画像のパス
		private string imagePath;

		public void ApplyImagePath(string imagePath)
		{
			// 画像が設定されていない場合は即座に表示する
			if (string.IsNullOrEmpty(this.imagePath) == true)
			{
				LoadImage(imagePath,
						  () =>
						  {
							  lastShownImageTexture = image.texture;
						  });
			}

			this.imagePath = imagePath;
		}

		public void PlayEffect()
		{
			Sound.Instance.Play(LiveSelectDM.GetMusicListSelectCueInfo());
		}

		public void OnFocusCell()
		{
			// マテリアルが設定されていない場合はトランジションは行わない
			// 非同期での画像取得中にトランジションを挟むと謎のエラーになることがある
			if (preImage == null || preImageMaterial == null)
			{
				LoadImage(imagePath);
				return;
			}

			// 直前に表示していた画像があればトランジションさせる
			if (lastShownImageTexture != null)
			{
				preImageMaterial.SetTexture(TexturePropertyName, lastShownImageTexture);
				preImage.texture = lastShownImageTexture;
				ShowPreImage();
			}

			LoadImage(imagePath,
					  () =>
					  {
						  PlayTransition();
					  });
		}

		public void ClearImagePath()
		{
			// With the path cleared, the next ApplyImagePath loads right away instead of waiting
			// for a focus.
			imagePath = null;
		}

		protected override void OnAwake()
		{
			base.OnAwake();

			if (preImage != null)
			{
				// Cached once here. If preImage is absent, the material stays null and OnFocusCell
				// falls back to a plain load with no transition.
				preImageMaterial = preImage.material;
			}

			HidePreImage();
		}

		protected override void OnUpdate()
		{
			base.OnUpdate();

			UpdateTransition();
		}

		private void UpdateTransition()
		{
			// 遷移中でなければ未実行
			if (!transitionPlaying)
			{
				return;
			}

			// 遷移時間がゼロ秒なら未実行
			if (transitionTimeSec <= 0)
			{
				return;
			}

			// マテリアルが用意されていなければ未実行
			if (preImage == null || preImageMaterial == null)
			{
				return;
			}

			// 遷移状態を計算
			var range = Mathf.Clamp01(transitionPassedTimeSec / transitionTimeSec);
			// マテリアルに適応
			preImageMaterial.SetFloat(TransitionPropertyName, range);

			// 遷移時間を超えていたら終了
			if (transitionPassedTimeSec > transitionTimeSec)
			{
				transitionPlaying = false;
			}

			transitionPassedTimeSec += Time.deltaTime;
		}

		private void PlayTransition()
		{
			if (lastShownImageTexture != null)
			{
				transitionPassedTimeSec = 0;
				transitionPlaying = true;
			}

			// Recorded even when no transition starts, as on the first load, so the next focus has
			// a texture to fade from.
			lastShownImageTexture = image.texture;
		}

		private void ShowPreImage()
		{
			if (preImageMaterial == null)
			{
				return;
			}

			preImageMaterial.SetFloat(TransitionPropertyName, 0);
		}

		private void HidePreImage()
		{
			if (preImageMaterial == null)
			{
				return;
			}

			preImageMaterial.SetFloat(TransitionPropertyName, 1);
		}
	}
}
