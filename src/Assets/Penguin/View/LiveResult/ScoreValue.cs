/*
 * Displays an integer as two texts: the number itself and its leading zero padding up to maxDigit.
 * It can optionally count from the shown value to a new one with a tween.
 */
using System;
using Jigbox.Tween;
using Penguin.Extends;
using UnityEngine;

namespace Penguin.View.LiveResult
{
	public class ScoreValue : ViewBase
	{
		[SerializeField]
		private int maxDigit;
		[SerializeField]
		private LocalizedText backValue;
		[SerializeField]
		private LocalizedText frontValue;
		private int value;
		private TweenSingle tween = new TweenSingle();

		public void SetValue(int value, float animetionTime = 0f, Action callback = null)
		{
			// Stops any running count so an older tween cannot overwrite the new value.
			tween.Kill();
			if (animetionTime > 0f)
			{
				tween = new TweenSingle();
				tween.Begin = this.value;
				tween.Final = value;
				tween.Duration = animetionTime;
				tween.OnUpdate(delegate(ITween<float> e)
				{
					UpdateValue((int)e.Value);
				});
				tween.OnComplete(delegate
				{
					callback.NullSafeInvoke();
				});
				tween.Start();
			}
			else
			{
				UpdateValue(value);
				callback.NullSafeInvoke();
			}
		}

		private void UpdateValue(int value)
		{
			this.value = value;
			// Digit count example: 12345 gives floor(4.09) + 1 = 5, and zero counts as one digit.
			// With maxDigit 7, the padding is "00"; when the digits reach maxDigit, the padding is
			// empty.
			int num = ((this.value != 0) ? ((int)Mathf.Log10(this.value) + 1) : 1);
			frontValue.text = this.value.ToString();
			string empty = string.Empty;
			for (int i = 0; i < maxDigit; i++)
			{
				empty = ((maxDigit - num > i) ? (empty + "0") : (empty + string.Empty));
			}
			backValue.text = empty;
		}
	}
}
