/*
 * Extends the NovelKit window manager to forward the play mode and the status manager to every
 * window's text controller.
 */
using NovelKit = Jigbox.NovelKit;

namespace Penguin.View.Story
{
	/// <summary>
	/// Window管理の拡張
	/// </summary>
	public class AdvWindowManager : NovelKit.AdvWindowManager
	{
		/// <summary>
		/// 構築
		/// </summary>
		public AdvWindowManager()
		{

		}

		/// <summary>
		/// プレイモードの変更をWindowに通知
		/// </summary>
		public void OnPlayModeChange(Jigbox.NovelKit.AdvPlayModeManager.PlayMode mode)
		{
			// Each controller is cast with `as`; a controller of another type would be null and
			// throw.
			for(var i = 0; i < windows.Count; i++)
			{
				(windows[i].TextController as AdvWindowTextController).OnPlayModeChange(mode);
			}
		}

		/// <summary>
		/// 状態管理クラスをセット
		/// </summary>
		public void SetScenarioStatusManager(AdvScenarioStatusManager statusManager)
		{
			// This must run before any controller waits for motion, because its coroutine reads
			// this status manager.
			for (var i = 0; i < windows.Count; i++)
			{
				(windows[i].TextController as AdvWindowTextController).SetScenarioStatusManager(statusManager);
			}
		}
	}

}
