/*
 * Shows only the difficultyFrames entry at the same position as the given difficulty's name in
 * Enum.GetNames order; frames past the array are skipped.
 */
using Penguin.DM.Dbapi;
using UnityEngine;

namespace Penguin.View.LivePrepare
{
	public class DifficultyIcon : ViewBase
	{
		[SerializeField]
		private GameObject[] difficultyFrames;

		public void Setup(LiveDifficulty difficulty)
		{
			var types = System.Enum.GetNames(typeof(LiveDifficulty));
			for (int t = 0; t < types.Length; ++t)
			{
				if (difficultyFrames.Length > t)
				{
					difficultyFrames[t].gameObject.SetActive(types[t] == difficulty.ToString());
				}
			}
		}
	}
}
