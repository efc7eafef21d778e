/*
 * Shows the up arrow when a value rose, the down arrow when it fell, and neither when unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Penguin.View.Card
{
    public class SwapArrow : ViewBase
    {
		[SerializeField]
		GameObject arrowUp = null;

		[SerializeField]
		GameObject arrowDown = null;

		public void ShowArrow(int before, int after)
		{
			arrowUp.SetActive(after > before);
			arrowDown.SetActive(after < before);
		}
	}
}
