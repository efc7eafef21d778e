/*
 * Script command that accepts exactly one parameter and, when executed, asks the
 * AdvScenarioStatusManager to wait for pending loads, then returns false.
 */
using System;
using Penguin.Extends;

using Jigbox.NovelKit;

namespace Penguin.View.Story
{
	/// <summary>
	/// 音声などのロードを待つためのコマンド。
	/// </summary>
	public class AdvCommandLoadWait : AdvCommandBase
	{
		public AdvCommandLoadWait (AdvCommandBase command) : base (command) 
		{
			this.Type = CommandType.Command;
		}

		/// <summary>
		/// パラメーターの最小個数。
		/// </summary>
		protected override int MinParameterCount
		{
			get
			{
				return 1;
			}
		}

		/// <summary>
		/// パラメーターの最大個数。
		/// </summary>
		protected override int MaxParameterCount
		{
			get
			{
				return 1;
			}
		}

		/// <summary>
		/// コマンド実行を行います。
		/// </summary>
		public override bool Execute (AdvMainEngine engine)
		{
			var state = engine.StatusManager as AdvScenarioStatusManager;
			// The status manager is cast with as, so the engine is expected to use an
			// AdvScenarioStatusManager.
			state.LoadWait();
			return false;
		}
	}
}
