using System;
using UnityEngine;

using Penguin.DM;
using System.Linq;
using Penguin.Loader;
using Penguin.GameMain;

namespace Penguin.View.LivePerformance
{
	/// <summary>
	/// Class to manage note effect.
	/// </summary>
	public class NoteEffectManager
	{
		/// <summary>
		/// Call AssetLoader to acquire of note effect assets asynchronously.
		/// </summary>
		/// <param name="noteCommands">Instance of note command list.</param>
		/// <returns><see cref="IAsyncOperation"/>.</returns>
		public IAsyncOperation LoadAssetsAsync(NoteCommand[] noteCommands)
		{
			// loop once to collect needed effect dumplicate
			var neededEffectSet = new System.Collections.Generic.HashSet<LiveLogicDM.NoteEffect>();

			// The set drops duplicates, so each effect asset is loaded and instantiated once even
			// when many notes share it. PerfectEffect notes are skipped because PlayEffect never
			// plays them.
			foreach(var noteCommand in noteCommands)
			{
				if (noteCommand.NoteEffect == NoteType.PerfectEffect)
					continue;

				var noteEffect = LiveLogicDM.GetNoteEffect(noteCommand.NoteEffect);

				if (noteEffect != null)
					neededEffectSet.Add(noteEffect);
			}

			// When no note needs an effect, this returns null instead of an operation, so callers
			// must handle null.
			if(neededEffectSet.Count <= 0)
				return null;

			// The callback pairs prefabs[i] with neededEffects[i], so the paths are built from
			// this same array to keep both in one order.
			var neededEffects = neededEffectSet.ToArray();
			var effectPaths = neededEffects.Select(e => e.EffectPath).ToArray();
			
			// foreach of effect name to load effect with AssetLoader
			return AssetLoader.LoadAllAsync<AnimatorController>(
				effectPaths,
				prefabs => {

					// Each effect gets one instance, keyed by its effect. Its SE cue is loaded
					// here so PlayEffect can play it later.
					for (int i = 0; i < neededEffects.Length; i++) {
						// instantiate
						var instance = UnityEngine.Object.Instantiate(prefabs[i]);
						
						// add loaded effect
						animators.Add(neededEffects[i], instance);

						// load se cue
						SingletonMonoBehaviour<Sound>.Instance.Load(neededEffects[i].SE);
					}
				}
			);
		}

		/// <summary>
		/// Play the effect of the specified note command.
		/// </summary>
		/// <param name='noteCommand'>
		/// Note command.
		/// </param>
		public void PostNoteProcessHandler(NoteCommand command, NoteResult result)
		{
            PlayEffect(command, result);
		}

		/// <summary>
		/// Pause the effect instances.
		/// </summary>
		public void Pause()
		{
			foreach(var ani in animators.Values)
			{
				EffectUtil.PauseAnimatorAndChildParticles(ani);
			}
		}

		/// <summary>
		/// Resume the effect instances.
		/// </summary>
		public void Resume()
		{
			foreach (var ani in animators.Values)
			{
				EffectUtil.ResumeAnimatorAndChildParticles(ani);
			}
		}

		/// <summary>
		/// Collect and pause the particles of all note effects.
		/// </summary>
		public void CollectParticles()
		{
			// Must run after the load callback has filled animators. Inactive children are
			// included, and every system is paused so it only advances through SimulateParticles.
			System.Collections.Generic.List<ParticleSystem> particleSystemList = new System.Collections.Generic.List<ParticleSystem>();
			foreach(var ani in animators.Values)
			{
				var particles = ani.GetComponentsInChildren<ParticleSystem>(true);
				particleSystemList.AddRange(particles);
			}

			foreach (var particle in particleSystemList)
			{
				particle.Pause();
			}

			particles = particleSystemList.ToArray();
		}

		public void SimulateParticles(float deltaTime)
		{
			if (!isPlaying)
				return;

			// Each system is stepped by deltaTime from its current state and paused again, so
			// particles move only when this is called.
			for (int i = 0; i < particles.Length; i++)
			{
				particles[i].Simulate(deltaTime, false, false);
				particles[i].Pause();
			}

            // Simulation continues only while the animator triggered last is still playing.
            isPlaying = playingAnimatorController.IsPlaying;
		}

		/// <summary>
		/// Fetch the boolean value for determining propriety to enabled note effect.
		/// </summary>
		/// <returns><c>true</c> Enabled note effect when return value of this method is <c>true</c>, otherwise return value is <c>false</c>.</returns>
		protected virtual bool FetchEnabled()
		{
			return LiveLogicDM.NoteEffectEnabled;
		}

        private NoteCommand prevNoteCommand;

		/// <summary>
		/// Play the specified effect by note command.
		/// </summary>
		/// <param name='noteCommand'>
		/// Note command.
		/// </param>
		public void PlayEffect(NoteCommand noteCommand, NoteResult result)
		{
			if (!FetchEnabled())
			{
				return;
			}

			var accuracy = result.Accuracy;
			// The effect plays only for accuracies that compare at or below Miss in the enum
			// order.
			if (accuracy > Penguin.DM.Dbapi.LiveTapAccuracy.Miss)
			{
				return;
			}

			if (noteCommand.NoteEffect == NoteType.PerfectEffect)
			{
				return;
			}

			// Two notes with the same tap time and the same effect trigger the effect once.
			if(prevNoteCommand != null &&
			   prevNoteCommand.TapTime == noteCommand.TapTime &&
			   prevNoteCommand.NoteEffect == noteCommand.NoteEffect)
				return;

			var noteEffect = LiveLogicDM.GetNoteEffect(noteCommand.NoteEffect);
			if (noteEffect == null)
			{
				return;
			}

			if (!animators.ContainsKey (noteEffect)) {
				// Reached when this runs before the load callback has registered this effect.
				PeLogger.Fatal ("プレファブがロードされていない. Path: {0}", noteEffect.EffectPath);
				return;
			}

            // Only a note that passed every check is recorded, so skipped notes never suppress a
            // later one.
            prevNoteCommand = noteCommand;

            animators[noteEffect].SetTrigger(TriggerNamePlay);

            isPlaying = true;
            playingAnimatorController = animators[noteEffect];
		    
		    SingletonMonoBehaviour<Sound>.Instance.Play(noteEffect.SE);
		}

		// note effect to effect instance
		private System.Collections.Generic.Dictionary<LiveLogicDM.NoteEffect, AnimatorController> animators =
            new System.Collections.Generic.Dictionary<LiveLogicDM.NoteEffect, AnimatorController>();
        private bool isPlaying = false;
        private AnimatorController playingAnimatorController;

		private ParticleSystem[] particles;

        private static readonly string TriggerNamePlay = "on";
    }
}
