/*
 * Rescales all four novel cameras by how much taller the screen is than the reference canvas,
 * after the base Init has set them up. Example: a 1080x1920 reference gives 1.78 and a 1080x2400
 * screen gives 2.22, so the rate is 1.25 and an orthographic size of 5 becomes 6.25, keeping the
 * visible width unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

using Jigbox.NovelKit;

namespace Penguin.View.Story
{
	/// <summary>
	/// 小説のカメラ制御。
	/// カメラの大きさをデバイスの縦幅に合わせて調整します。
	/// </summary>
	public class AdvCameraManager : Jigbox.NovelKit.AdvCameraManager 
	{
		[SerializeField]
		protected CanvasScaler samplingCanvasScaler = null;

		public override void Init (AdvMainEngine engine)
		{
			base.Init (engine);

			float height = (float)Screen.height / (float)Screen.width;
			float samplingHeight = samplingCanvasScaler.referenceResolution.y / samplingCanvasScaler.referenceResolution.x;
			float rate = height / samplingHeight;

			float frontSize = frontCamera.orthographicSize;
			float backSize = backCamera.orthographicSize;
			float optionalSize = optionalCamera.orthographicSize;
			float subSize = subCamera.orthographicSize;

			frontCamera.orthographicSize = frontSize * rate;
			backCamera.orthographicSize = backSize * rate;
			optionalCamera.orthographicSize = optionalSize * rate;
			subCamera.orthographicSize = subSize * rate;
		}
	}
}
