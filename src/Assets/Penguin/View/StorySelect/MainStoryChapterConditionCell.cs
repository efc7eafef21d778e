/*
 * Shows one unlock-condition line: its text, plus a status object that is visible only when the
 * condition is met.
 */
using Penguin.Extends;
using UnityEngine;

namespace Penguin.View.StorySelect
{
	public class MainStoryChapterConditionCell : ViewBase
	{
		[SerializeField, NullCheck]
		private LocalizedText conditionText;

		[SerializeField, NullCheck]
		private GameObject unlockStatus;

		public void Setup(string condition, bool isUnlocked)
		{
			this.conditionText.text = condition;
			this.unlockStatus.SetActive(isUnlocked);
		}
	}
}
