/*
 * When a supporter is chosen in the event flow, packs the current live identifier and that
 * supporter into a Memory under the deck-select keys and opens the event deck select sub-scene
 * with it.
 */
using System;
using Jackpot;
using Penguin.AsyncRunner;
using Penguin.View.Common;
using static Penguin.DM.LiveEventDM;
using static Penguin.DM.LiveSelectDM;
using static Penguin.DM.LiveSupporterSelectDM;
using Penguin.View.LivePrepare;

namespace Penguin.View.LiveEvent
{
	public class LiveEventSupporterSelect : LiveSupporterSelect
	{
		#region OverrideMethod
		protected override void OnSupporterClick(LiveSupporter supporter)
		{
			var memory = new Memory();
			memory.Set<LiveIdentifer>(LiveDeckSelect.LiveIdentiferParamKey, this.liveIdentifer);
			memory.Set<LiveSupporter>(LiveDeckSelect.LiveSupporterParamKey, supporter);

			this.entryPointBase.LoadSubScene(SubSceneInfo.LiveEventDeckSelect, memory);
		}
		#endregion
	}
}
