/*
 * Shows at most one ability icon for a card. Setup hides every child first, hides the whole object
 * for null, and otherwise activates child 0, 1 or 2 for Ability1 to Ability3.
 */
using Penguin.DM.Dbapi;
using UnityEngine;

namespace Penguin.View.LivePrepare
{
	public class AbilityIcon : ViewBase
	{
		[SerializeField]
		private GameObject[] abilites;

		public void Setup(CardAbilityType? ability)
		{
			for (int a = 0; a < abilites.Length; ++a)
			{
				abilites[a].SetActive(false);
			}

			if (ability == null)
			{
				gameObject.SetActive(false);
				return;
			}

			// Any other enum value leaves the object visible with no icon shown.
			gameObject.SetActive(true);

			switch (ability.Value)
			{
				case CardAbilityType.Ability1:
					abilites[0].SetActive(true);
					break;

				case CardAbilityType.Ability2:
					abilites[1].SetActive(true);
					break;

				case CardAbilityType.Ability3:
					abilites[2].SetActive(true);
					break;
			}
		}
	}
}
