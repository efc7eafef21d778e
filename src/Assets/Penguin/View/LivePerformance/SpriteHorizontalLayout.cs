/*
 * Places the active child SpriteRenderers in a row of equal cells by setting only their local x.
 * The layout is done on Awake, on inspector changes, and on Refresh.
 */
using UnityEngine;

namespace Penguin.View.LivePerformance {

	/// <summary>
	/// スプライトの配置を横に等間隔に並べるクラス。
	/// </summary>
	public class SpriteHorizontalLayout : MonoBehaviour {
		public enum Alignment {
			Left,
			Center,
			Right,
		}

		[SerializeField]
		private float cellWidth;
		[SerializeField]
		private float spacing;
		[SerializeField]
		private Alignment alignment = Alignment.Center;

		public void Refresh() {
			AlignSprite();
		}

		private void AlignSprite() {
			// Inactive children are excluded, so hidden sprites take up no cell and the visible
			// ones close up.
			var renderers = GetComponentsInChildren<SpriteRenderer>(false);
			var count = renderers.Length;
			var totalWidth = cellWidth * count + spacing * (count - 1);
			var baseX = 0f;
			if (alignment == Alignment.Center) baseX = -totalWidth * 0.5f; //中央
			if (alignment == Alignment.Right) baseX = -totalWidth; //右寄せ
			for (var i = 0; i < count; i++) {
				// For example, a width of 10, a spacing of 2, a count of 3 and Center give a total
				// of 34 and a base of -17, so the cell centres are -12, 0 and 12.
				var x = baseX + i * (cellWidth + spacing) + cellWidth * 0.5f;
				var pos = renderers[i].transform.localPosition;
				pos.x = x;
				renderers[i].transform.localPosition = pos;
			}
		}

		private void Awake() {
			AlignSprite();
		}

		private void OnValidate() {
			AlignSprite();
		}
	}
}
