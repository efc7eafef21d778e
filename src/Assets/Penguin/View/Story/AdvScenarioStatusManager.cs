/*
 * Adds load and motion waits to the NovelKit status manager as extra bits in the play-state mask.
 * Each kind is tracked by a nesting counter, so the wait is released only when every start has
 * been matched by an end. `Init` installs this project's `AdvPlayStateManager`.
 */
using NovelKit = Jigbox.NovelKit;

namespace Penguin.View.Story
{
	/// <summary>
	/// シナリオの進行状態管理クラスの拡張
	/// </summary>
	public class AdvScenarioStatusManager : NovelKit.AdvScenarioStatusManager
	{
		/// <summary>
		/// Extra wait bits are OR-ed into the same int mask as the library's `PlayState` flags.
		/// </summary>
		public static readonly int LoadWaitPlayState = 64;
		public static readonly int MotionWaitPlayState = 128;

		/// <summary>
		/// These count nested starts. For example, two `LoadStart` calls give 2, and text stays
		/// blocked until both `LoadEnd` calls have run.
		/// </summary>
		private int loadWaitCount = 0;
		private int motionWaitCount = 0;

		/// <summary>
		/// 文章を出力している途中かどうか
		/// </summary>
		public bool IsTextExecute{ get; private set;}

		/// <summary>
		/// 構築
		/// </summary>
		public AdvScenarioStatusManager()
		{

		}

		public override void Init (NovelKit.AdvMainEngine engine)
		{
			//引数を追加しているのでオーバーライドでInit実行
			delayManager = engine.Player.DelayManager;
			// Installing the project's `AdvPlayStateManager` means that releasing a wait can
			// restart the auto timer.
			State = new AdvPlayStateManager( this);
			Mode = new NovelKit.AdvPlayModeManager (this);
			Mode.SetAutoPlayWait(engine.Settings.EngineSetting.AutoPlayWait);
			IsTextExecute = true;
		}

		/// <summary>
		/// 自動送り時の待機時間の変更
		/// </summary>
		public void SetAutoPlayWait(float waitValue)
		{
			Mode.SetAutoPlayWait(waitValue);
		}

		/// <summary>
		/// Load状態停止開始
		/// </summary>
		public void LoadStart()
		{
			// A negative count is only logged; the method still continues.
			if(loadWaitCount < 0)
			{
				PeLogger.Error("loadコマンドの動作が正しくありません");
			}
			// Only the first outstanding load blocks text.
			if(loadWaitCount == 0)
			{
				IsTextExecute = false;
			}
			loadWaitCount++;
		}

		/// <summary>
		/// Load状態停止終了
		/// </summary>
		public void LoadEnd()
		{
			if(loadWaitCount <= 0)
			{
				PeLogger.Error("loadコマンドの動作が正しくありません");
			}
			loadWaitCount--;
			// When the last load ends, text is allowed again and any Text command parked by
			// `LoadWait` can continue.
			if(loadWaitCount == 0)
			{
				IsTextExecute = true;
				State.WaitRelease(LoadWaitPlayState);
			}
		}

		/// <summary>
		/// Load終了時に待機
		/// </summary>
		public void LoadWait()
		{
			// The wait bit is set only while loads are outstanding, so a Text command after all
			// loads have finished is not blocked.
			if(loadWaitCount != 0)
			{
				State.Wait(LoadWaitPlayState);
			}
		}

		/// <summary>
		/// モーション再生停止開始
		/// </summary>
		public void MotionStart()
		{
			if (motionWaitCount < 0)
			{
				PeLogger.Error("Motionコマンドの動作が正しくありません");
			}
			if (motionWaitCount == 0)
			{
			}
			motionWaitCount++;
			// Every start sets the motion bit, even when it is already set.
			State.Wait(MotionWaitPlayState);
		}

		/// <summary>
		/// モーション再生停止終了
		/// </summary>
		public void MotionEnd()
		{
			// Extra ends are ignored silently instead of making the count negative.
			if (motionWaitCount <= 0)
			{
				return;
			}
			motionWaitCount--;
			if(motionWaitCount == 0)
			{
				State.WaitRelease(MotionWaitPlayState);
			}
		}

		/// <summary>
		/// モーション再生停止をクリア
		/// </summary>
		public void MotionClear()
		{
			// Drops all nested motion starts at once, whatever the count.
			motionWaitCount = 0;
			if (State.IsWait(MotionWaitPlayState))
			{
				State.WaitRelease(MotionWaitPlayState);
			}
		}
	}
}
