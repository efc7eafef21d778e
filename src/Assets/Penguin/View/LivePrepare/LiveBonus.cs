/*
 * Shows the bonus name, hiding the whole object when the name is null or empty.
 */
using Penguin.DM.Dbapi;
using Penguin.Extends;
using Penguin.View;
using UnityEngine;

namespace Penguin.View.LivePrepare
{
	public class LiveBonus : ViewBase
	{
		[SerializeField]
		private LocalizedText text ;

		public void Setup(string bonusName)
		{
			this.gameObject.SetActive( ! string.IsNullOrEmpty(bonusName) );
			this.text.text = bonusName;
		}
	}
}
