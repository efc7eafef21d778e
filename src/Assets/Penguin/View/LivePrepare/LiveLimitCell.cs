/*
 * A list cell that shows one localized label and can be shown or hidden as a whole game object.
 */
using Penguin.View;
using Penguin.Extends;
using UnityEngine;

namespace Penguin.View.LivePrepare
{
	public class LiveLimitCell : ViewBase
	{
		[SerializeField] private LocalizedText text;

		public void SetActive(bool active)
		{
			this.gameObject.SetActive(active);
		}

		public void Setup(string label)
		{
			this.text.text = label;
		}
	}
}
