/*
 * Plays the full-screen end-of-live overlays for game clear, full combo and full perfect. Awake
 * creates one instance of each animator prefab under this object. Each Play method shows the
 * overlay through CameraManager and starts a coroutine that waits for a shared lock, fires
 * animator triggers and a sound cue, holds for a fixed time, releases the lock and then runs the
 * caller's callback. The lock makes overlays requested close together play one after another
 * instead of on top of each other.
 */
using System;
using System.Collections;
using UnityEngine;

using Penguin.DM.Dbapi;
using Penguin.DM;

namespace Penguin.View.LivePerformance
{
	/// <summary>
	/// Overlay effect manager.
	/// </summary>
	public class OverlayEffectManager : MonoBehaviour
	{
		/// <summary>
		/// Gets or sets the camera manager.
		/// </summary>
		/// <value>The camera manager.</value>
		public CameraManager CameraManager{
			// Must be assigned before any Play method is called, since each one uses it straight
			// away.
			get;
			set;
		}

		#region Play

		/// <summary>
		/// Plays the game clear effect.
		/// </summary>
		public void PlayGameClear(Action onClearEffect, Action callback)
		{
			// The overlay is shown at once even when another effect still holds the lock; only the
			// triggers, sound and callbacks wait.
			CameraManager.ShowOverlayEffect ();
			StartCoroutine(GameClear(onClearEffect, callback));
		}

		/// <summary>
		/// Plaies the full combo effect.
		/// </summary>
		public void PlayFullCombo(Action callback)
		{
			CameraManager.ShowOverlayEffect();
			StartCoroutine(FullCombo(callback));
		}

		/// <summary>
		/// Plaies the full perfect effect.
		/// </summary>
		public void PlayFullPerfect(Action callback)
		{
			CameraManager.ShowOverlayEffect();
			StartCoroutine(FullPerfect(callback));
		}

		#endregion

		/// <summary>
		/// Only sends the off trigger to the three instances; a coroutine already running still
		/// waits out its duration, unlocks and calls its callback.
		/// </summary>
		public void Stop()
		{
			backgroundEffect.SetTrigger (TriggerNameOff);
			gameClearEffect.SetTrigger (TriggerNameOff);
			fullComboEffect.SetTrigger (TriggerNameOff);
		}

		#region Coroutine part

		/// <summary>
		/// Game clears the effect coroutine.
		/// </summary>
		private IEnumerator GameClear(Action onClearEffect, Action callback)
		{
			// Polls once per frame. The check and Lock run with no yield between them, so when the
			// lock is released only the first coroutine to resume in that frame takes it.
			while(isLocked)
				yield return null;

			Lock ();
			backgroundEffect.SetTrigger (TriggerNameOn);
			gameClearEffect.SetTrigger (TriggerNameOn);

			SingletonMonoBehaviour<Sound>.Instance.Play (LiveLogicDM.CueInfoGameClearSE);

			// Runs right after the triggers and sound start, before the wait, whereas callback
			// runs only after the full duration.
			onClearEffect ();

			yield return new WaitForSeconds(GameClearEffectDuration);

			Unlock ();
			callback();
		}

		/// <summary>
		/// Full combo effect coroutine.
		/// </summary>
		private IEnumerator FullCombo(Action callback)
		{
			while(isLocked)
				yield return null;

			Lock ();
			backgroundEffect.SetTrigger(TriggerNameOn);
			fullComboEffect.SetTrigger(TriggerNameOn);

			SingletonMonoBehaviour<Sound>.Instance.Play (LiveLogicDM.CueInfoFullComboSE);	
			
			yield return new WaitForSeconds(FullComboEffectDuration);

			Unlock ();
			callback();
		}
		
		/// <summary>
		/// Full perfect effect coroutine.
		/// </summary>
		private IEnumerator FullPerfect(Action callback)
		{
			while(isLocked)
				yield return null;

			Lock ();
			backgroundEffect.SetTrigger(TriggerNameOn);
			// Full perfect reuses the full combo instance with a different trigger, over the same
			// background.
			fullComboEffect.SetTrigger(TriggerNameFullPerfect);

			SingletonMonoBehaviour<Sound>.Instance.Play (LiveLogicDM.CueInfoFullPerfectSE);

			yield return new WaitForSeconds(FullPerfectEffectDuration);

			Unlock ();
			callback();
		}

		#endregion

		#region Unity lifecyle

		/// <summary>
		/// Awake this instance.
		/// </summary>
		void Awake ()
		{
			// The instances are created here, before any Play call can use them; SetParent with
			// false keeps each prefab's local position, rotation and scale relative to this
			// object.
			gameClearEffect = Instantiate(gameClearEffectPrefab);
			fullComboEffect = Instantiate(fullComboEffectPrefab);
			backgroundEffect = Instantiate (backgroundEffectPrefab);
			
			gameClearEffect.transform.SetParent(base.transform, false);
			fullComboEffect.transform.SetParent(base.transform,false);
			backgroundEffect.transform.SetParent(base.transform,false);
		}

		#endregion

		#region Lock methods

		/// <summary>
		/// Lock this instance.
		/// </summary>
		private void Lock()
		{
			isLocked = true;
		}

		/// <summary>
		/// Unlock this instance.
		/// </summary>
		private void Unlock()
		{
			isLocked = false;
		}

		#endregion

		#region Fields

		/// <summary>
		/// Seconds each coroutine holds the lock before unlocking and calling back.
		/// </summary>
		private static readonly float GameClearEffectDuration = 3.0f;
		private static readonly float FullComboEffectDuration = 3.0f;
		private static readonly float FullPerfectEffectDuration = 3.0f;		
		private static readonly float CutInEffectDuration = 2.0f;

		[SerializeField]
		private AnimatorController gameClearEffectPrefab;

		[SerializeField]
		private AnimatorController fullComboEffectPrefab;

		[SerializeField]
		private AnimatorController backgroundEffectPrefab;

		private AnimatorController gameClearEffect;
		private AnimatorController fullComboEffect;
		private AnimatorController backgroundEffect;

		/// <summary>
		/// Shared by all three coroutines; it starts false and is held by at most one running
		/// effect at a time.
		/// </summary>
		private bool isLocked;

		private static readonly string TriggerNameOn = "on";
		private static readonly string TriggerNameOff = "off";
		private static readonly string TriggerNameFullPerfect = "onfp";


		#endregion
	}
}
