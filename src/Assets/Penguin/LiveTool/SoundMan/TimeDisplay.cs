/*
 * Creates a text label under a given header transform and shows the player's current time in whole
 * seconds. The constructor builds the label once. The class is not a component, so its owner must
 * call Update to refresh the text.
 */
using Penguin.View.LivePerformance;
using UnityEngine;
using UnityEngine.UI;

namespace Penguin.LiveTool.SoundMan
{
	public class TimeDisplay
	{
		private Text currentTimeText;
		private Transform headerTran;
		private Engine engine;
		private SoundManPlayer player;
		public TimeDisplay(SoundManPlayer player, Engine engine, Transform transform)
		{
			this.player = player;
			this.engine = engine;
			this.headerTran = transform;
			this.InitTimeText();
		}

		public void Update()
		{
			this.UpdateCurrentTimeText();
		}

		private void InitTimeText()
		{
			GameObject gameObject = new GameObject("CurrentTimeText");
			if (this.headerTran != null)
			{
				// With a null header, the label stays unparented at the scene root.
				gameObject.transform.parent = this.headerTran;
			}
			this.currentTimeText = gameObject.AddComponent<Text>();
			this.currentTimeText.font = (Resources.GetBuiltinResource(typeof(Font), "Arial.ttf") as Font);
			this.currentTimeText.fontSize = 70;
			this.currentTimeText.alignment = TextAnchor.MiddleCenter;
			// Turning off raycastTarget lets pointer events pass through the label to UI beneath
			// it.
			this.currentTimeText.raycastTarget = false;
			RectTransform rectTransform = this.currentTimeText.rectTransform;
			rectTransform.localPosition = Vector3.zero;
			rectTransform.localScale = Vector3.one;
			rectTransform.localPosition = new Vector3(10f, -20f, 0f);
			rectTransform.sizeDelta = new Vector2(160f, 100f);
			rectTransform.anchorMin = Vector2.up;
			rectTransform.anchorMax = Vector2.up;
			rectTransform.pivot = Vector2.up;
		}

		private void UpdateCurrentTimeText()
		{
			if (this.currentTimeText == null)
			{
				return;
			}
			int currentTime = this.player.CurrentTime;
			// Integer division drops the remainder, so 61999 shows as 61s.
			this.currentTimeText.text = currentTime / 1000 + "s"; 
		}
	}
}
