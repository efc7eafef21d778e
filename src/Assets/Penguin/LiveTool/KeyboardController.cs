/*
 * Maps keyboard keys to note lanes during a live: the constructor picks a key set from
 * LiveLogicDM.NumButtons, and Update, called each frame, reads the current music time and checks
 * press and release of every lane key.
 */
using Penguin.DM;
using Penguin.LiveTool.SoundMan;
using Penguin.View.LivePerformance;
using UnityEngine;

namespace Penguin.LiveTool
{
	public class KeyboardController
	{
		private static readonly KeyCode[] key4 = new[]
		{
			KeyCode.D,
			KeyCode.F,
			KeyCode.J,
			KeyCode.K
		};
		private static readonly KeyCode[] key6 = new[]
		{
			KeyCode.S,
			KeyCode.D,
			KeyCode.F,
			KeyCode.J,
			KeyCode.K,
			KeyCode.L
		};
		private static readonly KeyCode[] key8 = new[]
		{
			KeyCode.A,
			KeyCode.S,
			KeyCode.D,
			KeyCode.F,
			KeyCode.J,
			KeyCode.K,
			KeyCode.L,
			KeyCode.Semicolon
		};

		private KeyCode[] keys;

		private SoundManPlayer player;
		private Engine engine;

		public KeyboardController(SoundManPlayer player, Engine engine)
		{
			this.player = player;
			this.engine = engine;

			// A count of 6 selects key6; 8 and any other count select key8.
			switch (LiveLogicDM.NumButtons)
			{
				case 6:
					keys = key6;
					break;
				case 8:
					keys = key8;
					break;
				default:
					keys = key8;
					break;
			}
		}

		public void Update()
		{
			var time = engine.SoundManager.CurrentMusicTime;

			// The bound is the smaller of the key count and the lane count, so 6 keys with 4 lanes
			// checks only S, D, F and J.
			for (var i = 0; i < Mathf.Min(keys.Length, engine.NoteLoci.Count); i++)
			{
				CheckKeyEvent(time, keys[i], i);
			}
		}

		private void CheckKeyEvent(int time, KeyCode key, int index)
		{
			if (Input.GetKeyDown(key))
			{

			}
			if (Input.GetKeyUp(key))
			{

			}
		}
	}
}
