/*
 * Shows a "connecting" overlay as one shared object on the forefront canvas. Show fades its effect
 * images in; Hide fades them out and then destroys the object. All state is static: one tween, the
 * current instance and the current alpha. Each new fade kills the running one and starts from the
 * alpha where it stopped.
 */
using System;
using Jigbox.Tween;
using Penguin.Extends;
using Penguin.Loader;
using Penguin.View.Common.Canvas;
using Penguin.View.Common.Dialog;
using UnityEngine;
using UnityEngine.UI;

namespace Penguin.View.Title
{
	public class Connecting : ViewBase
	{
		/// <summary>
		/// 通信中演出表示
		/// </summary>
		public static void Show()
		{
			Show(null);
		}

        /// <summary>
        /// 通信中演出表示（演出完了通知付き）
        /// </summary>
        /// <param name="onComplete">演出終了ハンドラ</param>
        public static void Show(Action onComplete)
		{
			if (connecting == null)
			{
				CreateConnectingObject();
			}

			// The overlay goes above its siblings, but the system dialog parent is then raised
			// above it.
			connecting.transform.SetAsLastSibling();
			if (Base.SystemDialogParent != null)
			{
				Base.SystemDialogParent.transform.SetAsLastSibling();
			}
			connecting.barrier.enabled = false;
			tween.Kill();
			tween = new TweenSingle();
			// Starting from the current alpha lets an interrupted Hide fade back up smoothly; for
			// example, from 0.4 to 1 over 0.15 seconds.
			tween.Begin = alpha;
			tween.Final = 1f;
			tween.Duration = 0.15f;
			tween.OnUpdate((ITween<float> c) =>
			{
				if (connecting != null)
				{
					alpha = c.Value;
					if (connecting.effectImages != null)
					{
						foreach (Image image in connecting.effectImages)
						{
							Color c2 = image.color;
							c2.a = alpha;
							image.color = c2;
						}
					}
				}
			});
			tween.OnComplete((ITween<float> c) =>
			{
				onComplete.NullSafeInvoke();
			});
			tween.Start();
		}

		/// <summary>
		/// 通信中演出を非表示
		/// </summary>
		public static void Hide()
		{
			tween.Kill();
			tween = new TweenSingle();
			tween.Begin = alpha;
			tween.Final = 0f;
			tween.Duration = 0.15f;
			tween.OnUpdate((ITween<float> c) =>
			{
				if (connecting != null)
				{
					alpha = c.Value;
					if (connecting.effectImages != null)
					{
						foreach (Image image in connecting.effectImages)
						{
							Color c2 = image.color;
							c2.a = alpha;
							image.color = c2;
						}
					}
				}
			});
			// Destroying the object and clearing the reference makes the next Show build a fresh
			// one, while alpha stays at its last value.
			tween.OnComplete((ITween<float> c) =>
			{
				if (connecting != null)
				{
					UnityEngine.Object.Destroy(connecting.gameObject);
					connecting = null;
				}
			});
			tween.Start();
		}

		private static void CreateConnectingObject()
		{
			var canvas = ForefrontCanvas.Instance.Canvas;
			var res = AssetLoader.Load<GameObject>(AssetPath.ConnectingPrefabPath);
			var build = UnityEngine.Object.Instantiate(res);
			build.transform.SetParent(canvas.transform, false);
			connecting = build.GetComponent<Connecting>();
			var connectingTmp = connecting;
			// Until the effect loads, effectImages is null, so updates only track alpha. Unity's
			// null check makes connectingTmp compare as null if its object was destroyed first,
			// and the effect is then dropped.
			AssetLoader.LoadAsync<GameObject>(AssetPath.ConnectingEffectPath, (GameObject effectPrefab) =>
			{
				if (connectingTmp != null)
				{
					var effect = UnityEngine.Object.Instantiate(effectPrefab);
					effect.transform.SetParent(connectingTmp.transform, false);
					connectingTmp.effectImages = effect.GetComponentsInChildren<Image>(true);
				}
			});
		}

		#region static variables

		private static TweenSingle tween = new TweenSingle();

		private static Connecting connecting = null;

		private static float alpha = 0;
		#endregion

		#region inspector variables

		[SerializeField]
		private Image barrier;

		private Image[] effectImages;
		#endregion
	}
}
