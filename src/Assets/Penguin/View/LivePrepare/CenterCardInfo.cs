/*
 * Fills the leader-skill text from a user's basic data or from a plain string.
 */
using Jigbox.Components;
using Penguin.DM;
using UnityEngine;
using UnityEngine.UI;

namespace Penguin.View.LivePrepare
{
	public class CenterCardInfo : ViewBase
	{
		[SerializeField]
		private Image background;
		[SerializeField]
		private TextView leaderSkill;

		public void Setup(IUserBasic userBasic)
		{
			Setup(userBasic == null ? string.Empty : userBasic.LeaderSkill);
		}

		public void Setup(string skill)
		{
			// A null user arrives here as an empty string and shows the no-center-skill text too.
			if (string.IsNullOrEmpty(skill))
			{
				leaderSkill.Text = LiveDeckSelectDM.GetNoCenterSkillString();
			}
			else
			{
				leaderSkill.Text = skill;
			}
		}
	}
}
