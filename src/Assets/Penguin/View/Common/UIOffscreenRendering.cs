/*
 * Renders a UI object off screen. Create loads and instantiates the prefab, then Setup makes a
 * RenderTexture of the given size, points the camera at it, sizes the container and reparents the
 * UI into it on the offscreen layer. Finalize, also run from OnFinish, destroys the texture and
 * the object.
 */
using UnityEngine;
using UnityEngine.UI;
using Penguin.Loader;
using Penguin.View;

namespace Penguin.View.Common
{
	public class UIOffscreenRendering : ViewBase
	{
		public RenderTexture RenderTexture { get; private set; }

		[SerializeField]
		private Camera uiCamera;

		[SerializeField]
		private RectTransform container;

		public static UIOffscreenRendering Create(GameObject ui, Vector2 size)
		{
			var prefab = AssetLoader.Load<GameObject>(AssetPath.UIOffscreenRenderingPath);
			var instance = GameObject.Instantiate(prefab).GetComponent<UIOffscreenRendering>();
			instance.Setup(ui, size);

			return instance;
		}

		public void Finalize()
		{
			GameObject.Destroy(RenderTexture);
			RenderTexture = null;

			// Unity's overloaded null check is false once the component is destroyed, so this
			// skips a second Destroy.
			if (this != null)
			{
				GameObject.Destroy(gameObject);
			}
		}

		protected override void OnFinish()
		{
			this.Finalize();
		}


		private void Setup(GameObject ui, Vector2 size)
		{
			// The size is truncated to whole pixels, and 16 is the depth buffer bit count.
			RenderTexture = new RenderTexture((int)size.x, (int)size.y, 16);

			uiCamera.targetTexture = RenderTexture;

			container.sizeDelta = size;

			ui.transform.SetParent(container, false);
			ui.transform.localPosition = Vector3.zero;
			ViewUtility.SetLayerRecursively(ui, LayerMask.NameToLayer("UIOffscreenRendering"));
		}
	}
}
