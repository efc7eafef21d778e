/*
 * Uses the tool's note effect flag while live tension is shown, otherwise the base class decision.
 */
using Penguin.DM;
using Penguin.View.LivePerformance;
namespace Penguin.LiveTool.SoundMan
{
	public class SoundManNoteEffectManager : NoteEffectManager
	{
		protected override bool FetchEnabled()
		{
			if (SoundManDM.ShowLiveTension)
			{
				return SoundManDM.NoteEffectEnabled;
			}
			return base.FetchEnabled();
		}
	}
}
