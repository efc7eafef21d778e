/*
 * Shows one cut-in sprite on two sprite renderers, the normal one and the max one, and places both
 * with a shared offset, scale and rotation; Awake only logs an error when either renderer is
 * unassigned.
 */
using UnityEngine;

namespace Penguin.View.LivePerformance
{
	public class CutIn : MonoBehaviour
	{
		[SerializeField]
		private SpriteRenderer spriteRenderer;

		[SerializeField]
		private SpriteRenderer maxSpriteRenderer;

		public void SetSprite(Sprite sprite)
		{
			if (spriteRenderer != null) {
				spriteRenderer.sprite = sprite;
			}

			if (maxSpriteRenderer != null) {
				maxSpriteRenderer.sprite = sprite;
			}
		}

		public void SetTransform(float offsetX, float offsetY, float scale, float rotationDegree)
		{
			Vector3 localScale = new Vector3(scale, scale, 1.0f);
			Quaternion rotation = Quaternion.AngleAxis(rotationDegree, Vector3.forward);

			spriteRenderer.transform.localScale = localScale;
			spriteRenderer.transform.rotation = rotation;

			maxSpriteRenderer.transform.localScale = localScale;
			maxSpriteRenderer.transform.rotation = rotation;

			// The offset is scaled and then rotated so it follows the sprite's own scale and
			// rotation: offset (1, 0), scale 2 and 90 degrees about the Z axis give local position
			// (0, 2, 0).
			Vector3 localPosition = new Vector3(offsetX, offsetY, 0.0f);
			localPosition.x *= scale;
			localPosition.y *= scale;
			localPosition.z *= scale;
			localPosition = rotation * localPosition;

			spriteRenderer.transform.localPosition = localPosition;
			maxSpriteRenderer.transform.localPosition = localPosition;
		}

		private void Awake()
		{
			if (spriteRenderer == null || maxSpriteRenderer == null) {
				PeLogger.Error("CutIn: SerializeField is not set.");
			}
		}

	}
}
