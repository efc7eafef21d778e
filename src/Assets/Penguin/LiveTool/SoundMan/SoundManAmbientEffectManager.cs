/*
 * Chooses the ambient effect step: the tool's own step while live tension is shown, otherwise the
 * live logic step.
 */
using Penguin.DM;
using Penguin.Extends;
using Penguin.View.LivePerformance;
using UnityEngine;
namespace Penguin.LiveTool.SoundMan
{
	public class SoundManAmbientEffectManager : AmbientEffectManager
	{
		public SoundManAmbientEffectManager(Player player) : base(player)
		{
		}

		protected override int FetchStep()
		{
			if (SoundManDM.ShowLiveTension)
			{
				return SoundManDM.AmbientEffectStep;
			}
			return LiveLogicDM.AmbientEffectStep;
		}
	}
}
