/*
 * Pairs an index and a child index with a RectTransform and writes cell layout onto that
 * transform: position and size, optionally also pivot, or pivot and anchors. Every overload
 * returns without effect when no RectTransform is set.
 */
using System;
using UnityEngine;
using Jigbox;
using Jigbox.Components;

namespace Penguin.Extends
{
	public class ChildIndexedRectTransform
	{
		public ChildIndexedRectTransform(int i, int j, RectTransform t)
		{
			Index = i;
			ChildIndex = j;
			RectTransform = t;
		}

		public int Index {
			get;
			set;
		}
		
		public int ChildIndex {
			get;
			set;
		}
		
		public RectTransform RectTransform {
			get;
			set;
		}

		public void SetCellTransform(Vector2 position, Vector2 sizeDelta)
		{
			if(RectTransform == null) {
				return;
			}
			RectTransform.anchoredPosition = position;
			RectTransform.sizeDelta = sizeDelta;
		}

		public void SetCellTransform(Vector2 position, Vector2 sizeDelta, Vector2 pivot)
		{
			if(RectTransform == null) {
				return;
			}
			RectTransform.anchoredPosition = position;
			RectTransform.pivot = pivot;
			RectTransform.sizeDelta = sizeDelta;
		}

		public void SetCellTransform(Vector2 position, Vector2 sizeDelta, Vector2 pivot, Vector2 anchorMin, Vector2 anchorMax)
		{
			if(RectTransform == null) {
				return;
			}
			// Anchors are written before anchoredPosition and sizeDelta because both of those
			// values are measured relative to the anchors.
			RectTransform.anchorMin = anchorMin;
			RectTransform.anchorMax = anchorMax;
			RectTransform.anchoredPosition = position;
			RectTransform.pivot = pivot;
			RectTransform.sizeDelta = sizeDelta;
		}
	}
}
