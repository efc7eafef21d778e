/*
 * Fills a live's header with its name, attribute, difficulty, ability and bonus, all looked up by
 * live id through LiveSelectDM.GetLiveInfo.
 */
using Penguin.DM;
using Penguin.DM.Dbapi;
using Penguin.Extends;

namespace Penguin.View.LivePrepare
{
	public class LiveInfo : ViewBase
	{
		[UnityEngine.SerializeField]
		private LocalizedText liveName;

		[UnityEngine.SerializeField]
		private AttributeIcon attributeIcon;

		[UnityEngine.SerializeField]
		private DifficultyIcon difficultyIcon;

		[UnityEngine.SerializeField]
		private AbilityIcon abilityIcon;

		[UnityEngine.SerializeField]
		private LiveBonus liveBonus;

		/// <summary>
		/// Hides the difficulty icon, then passes Easy only because the other overload needs a
		/// difficulty.
		/// </summary>
		public void Setup(int liveId)
		{
			((UnityEngine.Component)difficultyIcon).gameObject.SetActive(false);
			Setup(liveId, LiveDifficulty.Easy);
		}

		/// <summary>
		/// This overload never re-activates the difficulty icon, so it stays hidden if the
		/// one-argument overload ran earlier.
		/// </summary>
		public void Setup(int liveId, LiveDifficulty difficulty)
		{
			LiveSelectDM.LiveInfo liveInfo = LiveSelectDM.GetLiveInfo(liveId);
			liveName.text = liveInfo.Name;
			attributeIcon.Setup(liveInfo.Attribute);
			difficultyIcon.Setup(difficulty);
			abilityIcon.Setup(liveInfo.Ability);
			liveBonus.Setup(liveInfo.Bonus);
		}
	}
}
