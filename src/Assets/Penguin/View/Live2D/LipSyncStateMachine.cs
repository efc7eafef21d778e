/*
 * Animates the mouth opening in response to Close, Half and Full commands. Each command is
 * resolved through a transition table into an intermediate state, and the final state is the one
 * the command names. A reused tween moves the lip size toward each state's size from Voice and
 * reports every step back through SetLipSyncParameter. Because the current size is tracked, each
 * tween starts where the mouth actually is.
 */
using System.Collections.Generic;
using Jigbox.Tween;

namespace Penguin.View.Live2D
{
	public class LipSyncStateMachine
	{
		private static readonly float OpenDuration = 0.1f;

		private static readonly float CloseDuration = 0.1f;

		private Voice voice;

		private LipState currentState;

		private LipCommand lastCommand;

		private TweenSingle tween;

		private float currentLipSize;

		/// <summary>
		/// Maps the current state and a command to the intermediate state. Each list holds one
		/// entry, so the random pick below always returns it. The Invalid rows let a stopped
		/// machine restart.
		/// </summary>
		private readonly Dictionary<LipSyncTransition, List<LipState>> transitions = new Dictionary<LipSyncTransition, List<LipState>>
		{
			{
				new LipSyncTransition(LipState.Invalid, LipCommand.ToClose),
				new List<LipState> { LipState.Close }
			},
			{
				new LipSyncTransition(LipState.Invalid, LipCommand.ToHalf),
				new List<LipState> { LipState.HalfOpen }
			},
			{
				new LipSyncTransition(LipState.Invalid, LipCommand.ToFull),
				new List<LipState> { LipState.FullOpen }
			},
			{
				new LipSyncTransition(LipState.Close, LipCommand.ToHalf),
				new List<LipState> { LipState.HalfOpen }
			},
			{
				new LipSyncTransition(LipState.FullOpen, LipCommand.ToHalf),
				new List<LipState> { LipState.HalfOpen }
			},
			{
				new LipSyncTransition(LipState.HalfOpen, LipCommand.ToHalf),
				new List<LipState> { LipState.FullOpen }
			},
			{
				new LipSyncTransition(LipState.Close, LipCommand.ToFull),
				new List<LipState> { LipState.FullOpen }
			},
			{
				new LipSyncTransition(LipState.FullOpen, LipCommand.ToFull),
				new List<LipState> { LipState.HalfOpen }
			},
			{
				new LipSyncTransition(LipState.HalfOpen, LipCommand.ToFull),
				new List<LipState> { LipState.FullOpen }
			},
			{
				new LipSyncTransition(LipState.Close, LipCommand.ToClose),
				new List<LipState> { LipState.Close }
			},
			{
				new LipSyncTransition(LipState.FullOpen, LipCommand.ToClose),
				new List<LipState> { LipState.Close }
			},
			{
				new LipSyncTransition(LipState.HalfOpen, LipCommand.ToClose),
				new List<LipState> { LipState.Close }
			}
		};

		public LipSyncStateMachine(Voice voice)
		{
			this.voice = voice;
			
			currentState = LipState.Close;
			lastCommand = LipCommand.ToClose;

			tween = new TweenSingle(t =>
			{
				currentLipSize = t.Value;
				voice.SetLipSyncParameter(currentLipSize);
			});
			tween.MotionType = MotionType.Linear;
		}

		public LipState GetMiddleState(LipCommand command)
		{
			var transition = new LipSyncTransition(currentState, command);
			List<LipState> states;
			if (!transitions.TryGetValue(transition, out states))
			{
				PeLogger.Error(string.Format("Invalid mouth transition for state machine, current: {0}, command: {1}",
					System.Enum.GetName(typeof(LipState), currentState), System.Enum.GetName(typeof(LipCommand), command)));
				return LipState.Invalid;
			}

			// Random.Range with int bounds excludes the upper bound, so the index stays within the
			// list.
			var examples = states.Count;
			var index = UnityEngine.Random.Range(0, examples);
			var state = states[index];
			return state;
		}

		public void MoveNext(LipCommand command, bool forced = false)
		{
			if (command == LipCommand.Invalid)
			{
				PeLogger.Error("Invalid LipCommand shouldn't be used");
				return;
			}

			// Repeating the last command is ignored unless forced. Exit forces it so that the
			// mouth always closes.
			if (!forced && lastCommand == command)
			{
				return;
			}

			var middle = GetMiddleState(command);
			if (middle == LipState.Invalid)
			{
				return;
			}
			lastCommand = command;

			LipState fallback;
			switch (command)
			{
				case LipCommand.ToFull:
					fallback = LipState.FullOpen;
					break;
				case LipCommand.ToHalf:
					fallback = LipState.HalfOpen;
					break;
				default:
					fallback = LipState.Close;
					break;
			}

			// For example, Close with ToFull gives middle FullOpen and final FullOpen, so there is
			// one tween. HalfOpen with ToHalf gives middle FullOpen and final HalfOpen, so the
			// mouth opens fully for 0.1 s and then returns to half.
			AnimateMouth(currentState, middle, fallback);
		}

		public void StopLipSync()
		{
			tween.Kill();
			currentLipSize = 0f;
			// Invalid state and command make the next command go through the Invalid rows and keep
			// it from being skipped as a repeat.
			currentState = LipState.Invalid;
			lastCommand = LipCommand.Invalid;
		}

		public void SyncLipSize(float lipSize)
		{
			// The next tween begins from this size.
			currentLipSize = lipSize;
		}

		public void Exit()
		{
			if (currentState == LipState.Close)
			{
				return;
			}
			MoveNext(LipCommand.ToClose, true);
		}

		private void AnimateMouth(LipState current, LipState middle, LipState final)
		{
			// Already at the middle state, so it goes straight to the final one.
			if (currentState == middle)
			{
				Fallback(middle, final);
				return;
			}
			
			currentState = middle;

			tween.Kill();
			tween.Begin = currentLipSize;
			tween.Final = GetStateValue(middle);
			tween.Duration = CloseDuration;
			tween.OnComplete(t =>
			{
				// Completion handlers are removed so that they do not pile up on the shared tween
				// across animations.
				tween.RemoveAllOnComplete();
				Fallback(middle, final);
			});
			tween.Start();
		}

		private void Fallback(LipState middle, LipState final)
		{
			// When middle equals final, the first tween already reached the target.
			if (middle == final)
			{
				return;
			}
			currentState = final;

			tween.Kill();
			tween.Begin = currentLipSize;
			tween.Final = GetStateValue(final);
			tween.Duration = OpenDuration;
			tween.OnComplete(t =>
			{
				tween.RemoveAllOnComplete();
			});
			tween.Start();
		}

		private float GetStateValue(LipState state)
		{
			switch (state)
			{
				case LipState.FullOpen:
					return voice.LipFullSize;
				case LipState.HalfOpen:
					return voice.LipHalfSize;
				default:
					return 0f;
			}
		}
	}

	/// <summary>
	/// Key for the transition table. Equality and the hash use only State and Command, so a freshly
	/// built key finds the matching entry.
	/// </summary>
	internal class LipSyncTransition
	{
		public readonly LipState State;
		public readonly LipCommand Command;

		public LipSyncTransition(LipState state, LipCommand command)
		{
			State = state;
			Command = command;
		}

		public override int GetHashCode()
		{
			return 17 + 31 * State.GetHashCode() + 31 * Command.GetHashCode();
		}

		public override bool Equals(object obj)
		{
			var o = obj as LipSyncTransition;
			return o != null && State == o.State && Command == o.Command;
		}
	}
}
