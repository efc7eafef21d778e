/*
 * Holds a serialized array of note sprite sets and returns one by index, or null when the index is
 * at or past the array length.
 */
using System;
using UnityEngine;
namespace Penguin.LiveTool.SoundMan
{
	public class NoteSpriteContainer : ScriptableObject
	{
		[SerializeField]
		private NoteSpriteSet[] noteSpriteSets;
		public Nullable<NoteSpriteSet> Get(int index)
		{
			if (index >= this.noteSpriteSets.Length)
			{
				return null;
			}
			return new Nullable<NoteSpriteSet>(this.noteSpriteSets[index]);
		}
	}
}
