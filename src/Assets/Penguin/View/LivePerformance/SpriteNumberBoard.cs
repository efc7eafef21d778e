/*
 * Shows a non-negative integer with one SpriteRenderer per child of container, one digit each.
 * Setup must run first to collect the renderers. SetDisplayedValue then fills the digits, hides
 * leading zeros unless padding is on, and re-lays out the row.
 */
using UnityEngine;

namespace Penguin.View.LivePerformance {

	public class SpriteNumberBoard : MonoBehaviour {
		[SerializeField]
		private bool zeroPadding;
		[SerializeField]
		private Sprite[] numberSprites = new Sprite[10];
		[SerializeField]
		private Sprite[] subNumberSprites = new Sprite[10];
		[SerializeField]
		private Sprite paddingZeroSprite;
		[SerializeField]
		private Sprite subPaddingZeroSprite;
		[SerializeField]
		private Transform container;
		[SerializeField]
		private int displayedValue;

		private int digitCount;
		private SpriteRenderer[] numberImageArray;

		public bool EnableSubSpriteNumber { get; set; }

		public void Setup() {
			AssignSprite();
		}

		public void SetDisplayedValue(int displayedValue) {
			this.displayedValue = displayedValue;
			UpdateSprite();
		}

		private void AssignSprite() {
			digitCount = container.transform.childCount;
			numberImageArray = new SpriteRenderer[digitCount];
			for (var i = 0; i < digitCount; i++) {
				// Children are read in reverse, so index 0 is the last child, which holds the ones
				// digit.
				var targetIndex = digitCount - 1 - i;
				var go = container.GetChild(targetIndex).gameObject;
				numberImageArray[i] = go.GetComponent<SpriteRenderer>();
			}
		}

		private void UpdateSprite() {
			// Negative values are shown as 0. Digits beyond digitCount are dropped: 12345 on four
			// digits shows 2345.
			var v = Mathf.Max(0, displayedValue);
			for (var i = 0; i < digitCount; i++) {
				int chNum1 = v % 10;
				v /= 10;
				var numTarget = numberImageArray[i];
				numTarget.gameObject.SetActive(true);
				numTarget.sprite = EnableSubSpriteNumber ? subNumberSprites[chNum1] : numberSprites[chNum1];
				// This marks a leading zero. For 42 on four digits, indexes 2 and 3 are hidden,
				// while the ones digit of 0 stays visible because i is 0.
				if (v == 0 && chNum1 == 0) {
					numTarget.sprite = EnableSubSpriteNumber ? subPaddingZeroSprite : paddingZeroSprite;
					if (!zeroPadding && i != 0) {
						numTarget.gameObject.SetActive(false);
					}
				}
			}
			// The layout skips inactive children, so it runs after the visibility changes to
			// centre the remaining digits. The container must carry a SpriteHorizontalLayout.
			container.GetComponent<SpriteHorizontalLayout>().Refresh();
		}
	}
}
