/*
 * Extends the NovelKit play-state bit mask so that, in auto mode, releasing a click, sound or
 * motion wait restarts the auto-advance timer.
 */
using NovelKit = Jigbox.NovelKit;

namespace Penguin.View.Story
{
	/// <summary>
	/// 状態管理クラスの拡張
	/// </summary>
	public class AdvPlayStateManager : NovelKit.AdvPlayStateManager
	{
		public AdvPlayStateManager(AdvScenarioStatusManager statusManager) : base(statusManager)
		{

		}

		/// <summary>
		/// 待機状態を解除する
		/// </summary>
		/// <param name="state">解除を行う値</param>
		/// <param name="isReservation">予約状態を対象にするかどうか</param>
		public override void WaitRelease(int state, bool isReservation = false)
		{
			// Only the live state can restart the timer; reservation bits are just cleared.
			if (!isReservation)
			{
				var beforeWasAutoWait = false;
				// Records whether auto mode was waiting on a click, sound or motion bit before any
				// bits are cleared, because afterwards the answer is lost.
				if (statusManager.Mode.IsAuto)
				{
					beforeWasAutoWait |=IsWait(NovelKit.AdvPlayStateManager.PlayState.WaitClick, false);
					beforeWasAutoWait |=IsWait(NovelKit.AdvPlayStateManager.PlayState.WaitSound, false);
					beforeWasAutoWait |=IsWait(AdvScenarioStatusManager.MotionWaitPlayState, false);
				}
				// Clears every bit set in `state`; for example, passing the motion bit 128 leaves
				// all other wait bits unchanged.
				this.state &= ~state;

				//Autoの待機終了時に、次のコマンド実行待機をタイマーに設定
				if (IsExecute && beforeWasAutoWait)
				{
					// Auto mode schedules the next command only when a wait that auto mode was
					// blocked on has ended while the player is executing.
					statusManager.Mode.Wait();
				}
			}
			else
			{
				reservationState &= ~state;
			}
		}
	}

}
