/*
 * Shows only the attributes entry at the same position as the given attribute's name in
 * Enum.GetNames order; entries past the array are skipped.
 */
using Penguin.DM.Dbapi;
using UnityEngine;

namespace Penguin.View.LivePrepare
{
	public class AttributeIcon : ViewBase
	{
		[SerializeField]
		private GameObject[] attributes;

		public void Setup(LiveAttribute attribute)
		{
			var types = System.Enum.GetNames(typeof(LiveAttribute));
			for (int t = 0; t < types.Length; ++t)
			{
				if (attributes.Length > t)
				{
					attributes[t].gameObject.SetActive(types[t] == attribute.ToString());
				}
			}
		}
	}
}
