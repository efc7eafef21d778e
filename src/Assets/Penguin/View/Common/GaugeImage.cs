/*
 * Draws an Image cut off horizontally at a 0–1 fraction, like a fill bar. Each mesh rebuild
 * measures the default vertices' bounds, pulls any vertex past Value back to that x, and
 * re-interpolates its horizontal UV from the original x-to-UV pairs so the remaining part isn't
 * squashed. Setting Value triggers the rebuild.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Penguin.View.Common {
	public class GaugeImage : Image {
		[HideInInspector, SerializeField]
		float value = 0;

		public float Value {
			get {
				return value;
			}
			set {
				this.value = Mathf.Clamp01(value);

				SetVerticesDirty();
			}
		}

		Rect rect = new Rect();

		Vector2[] xValueArray;

		bool initialized = false;

		protected override void OnPopulateMesh(VertexHelper vh) {
			base.OnPopulateMesh(vh);

			var verts = new List<UIVertex>();
			vh.GetUIVertexStream(verts);

			Initialize(verts);

			for(int i = 0; i < verts.Count; i++) {
				UIVertex v = verts[i];

				float xPrePos = (v.position.x - rect.x) / rect.width;
				float yPrePos = (v.position.y - rect.y) / rect.height;

				Vector3 pos = v.position;
				Vector2 uv = v.uv0;

				// A vertex at normalized x 0.8 with value 0.5 moves to 0.5; one at 0.3 stays.
				float performedPos = Mathf.Min(xPrePos, value);

				pos.x = rect.x + rect.width * performedPos;

				uv.x = GetUV(uv, performedPos);

				v.position = pos;
				v.uv0 = uv;

				verts[i] = v;
			}

			vh.Clear();
			vh.AddUIVertexTriangleStream(verts);
		}

		void Initialize(List<UIVertex> verts) {
			rect.x = verts.Min(x => x.position.x);
			rect.width = verts.Max(x => x.position.x) - rect.x;

			rect.y = verts.Min(y => y.position.y);
			rect.height = verts.Max(y => y.position.y) - rect.y;

			// The set drops repeated (x, u) pairs from shared triangle corners, and sorting by x
			// lets GetUV find the bracketing pair.
			xValueArray =
				new HashSet<Vector2>(verts.Select(x => new Vector2((x.position.x - rect.x) / rect.width, x.uv0.x)))
				.OrderBy(x => x.x)
				.ToArray();

			initialized = true;
		}

		float GetUV(Vector2 uv, float xValue) {
			switch(type) {
			case Type.Tiled:
				return uv.x;
			default:
				for(int i = 1; i < xValueArray.Length; i++) {
					if(xValue < xValueArray[i].x) {
						float rate = (xValue - xValueArray[i - 1].x) / (xValueArray[i].x - xValueArray[i - 1].x);

						return Mathf.Lerp(xValueArray[i - 1].y, xValueArray[i].y, rate);
					}
				}

				// Reached when xValue is at or past the last x; an empty array yields 1.
				return xValueArray.Length > 0 ? xValueArray[xValueArray.Length - 1].y : 1;
			}
		}
	}
}
