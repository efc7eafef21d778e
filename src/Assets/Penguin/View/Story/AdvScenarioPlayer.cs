/*
 * Drives scenario commands for NovelKit. Execution stops when a click or load wait is set or the
 * scene ends. If/Else/EndIf are handled with a single branch flag. A Text command is held back
 * while a load is in progress. Commands are queued to `DelayManager` while a delay block is open.
 */
using System;
using UnityEngine;
using Jigbox.NovelKit;
using NovelKit = Jigbox.NovelKit;

namespace Penguin.View.Story
{
	/// <summary>
	/// NovelKit シナリオ進行制御
	/// </summary>
	public class AdvScenarioPlayer : NovelKit.AdvScenarioPlayer
	{
		/// <summary>
		/// 構築
		/// </summary>
		public AdvScenarioPlayer()
		{

		}

		/// <summary>
		/// クリック待ち状態またはシナリオ終了状態になるまで進める
		/// </summary>
		public override void ExecuteToWaitClick()
		{
			// `isEnd` is set by `ExecuteNextCommand` when the last command asked to pause; in that
			// case nothing more runs here.
			if (isEnd)
			{
				return;
			}
			// The load wait bit counts as a stopping point just like a click wait, so skipping
			// forward never runs past text that is still waiting on a load.
			var isNextClickWait = statusManager.State.IsWait(NovelKit.AdvPlayStateManager.PlayState.WaitClick, false);
			isNextClickWait |= statusManager.State.IsWait(AdvScenarioStatusManager.LoadWaitPlayState, false);
			while (!isNextClickWait)
			{
				// Passing true lets commands that implement the complement interface take their
				// `ExecuteByComplement` path instead of `Execute`.
				ExecuteNextCommand(true);
				if (isEnd)
				{
					break;
				}
				isNextClickWait = statusManager.State.IsWait(NovelKit.AdvPlayStateManager.PlayState.WaitClick, false);
				isNextClickWait |= statusManager.State.IsWait(AdvScenarioStatusManager.LoadWaitPlayState, false);
			}
		}

		/// <summary>
		/// 次のコマンドの実行 (Completeコールの存在するコマンドを実行時の例外対策)
		/// </summary>
		protected override void ExecuteNextCommand (bool isComplement = false)
		{
			// Running movements and delayed commands are finished before the next command starts.
			engine.MovementManager.EndAll();
			DelayManager.EndAll();

			if (isEnd)
			{
				engine.EndScenario();
				return;
			}

			// `CommandIndex` is advanced before each command runs, so at the scene's end it equals
			// `commandBases`.
			var commands = scenarioCommands[CurrentScene];
			var commandBases = commands.Count;
			bool isNextExecute = true;
			bool isThen = true;
			while (isNextExecute)
			{
				AdvCommandBase command = commands[CommandIndex];
				CommandIndex++;
				switch (command.Type)
				{
					case AdvCommandBase.CommandType.If:
					{
						// The If command's result decides whether the following commands run; Else
						// flips it; EndIf makes everything run again.
						isThen = command.Execute(engine);
						break;
					}
					case AdvCommandBase.CommandType.Else:
					{
						isThen = !isThen;
						break;
					}
					case AdvCommandBase.CommandType.EndIf:
					{
						isThen = true;
						// After EndIf, execution continues only if no Select wait is pending.
						isNextExecute = !statusManager.State.IsWait(AdvPlayStateManager.PlayState.Select, false);
						break;
					}
					default:
					{
						if (isThen)
						{
							//Texコマンドキャラクター名と文章同時出力対応
							if (command.Type == AdvCommandBase.CommandType.Text && ! ((AdvScenarioStatusManager)statusManager).IsTextExecute)
							{
								((AdvScenarioStatusManager)statusManager).LoadWait();
								// Steps back so the same Text command runs again once the load
								// wait is released and `IsTextExecute` is true.
								CommandIndex--;
								return;
							}

							// While a delay block is open, every command except EndDelay is queued
							// instead of being run.
							if (!isDelay || command.Type == AdvCommandBase.CommandType.EndDelay)
							{
								if (isComplement && command is IAdvCommandControlComplement) {
									var ccc = (command as IAdvCommandControlComplement);
									ccc.ExecuteByComplement (engine);
								} else {
									isNextExecute = command.Execute(engine);
								}
							}
							else
							{
								DelayManager.AddCommand(command);
							}
						}
						break;
					}
				}
				// At the end of the scene, the scenario ends now if the last command allowed
				// continuing. Otherwise `isEnd` is set, and the next call ends it.
				if (CommandIndex >= commandBases)
				{
					if (isNextExecute)
					{
						engine.EndScenario();
					}
					else
					{
						isEnd = true;
					}
					break;
				}
			}
		}
	}
}
