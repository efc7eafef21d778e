/*
 * Drives sprite laser beams for a set of emitters, plus one flash and one glow object per emitter.
 * Setup must run first, since every public call returns early until it has. It builds the effect
 * objects, clones laser sprites under new emitter objects, creates flashes and glows, and caches
 * the clones. Each play call starts an effect, passes the outgoing and incoming effects to the
 * interpolation, triggers flashes and glows, and cancels a pending fade-out. Each frame, Update
 * copies rotation and color into the cached sprites, scaled by the fade alpha, then advances the
 * interpolation, the fade and the flash tint.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Penguin.View.LivePerformance
{
	public class LaserLightController : MonoBehaviour
	{
		/// <summary>
		/// Setup clones this many laser sprites under each emitter, and passes the same number to
		/// every effect and to the interpolation.
		/// </summary>
		[SerializeField]
		private int laserCountMax;

		private static readonly string TriggerNameOn = "on";
		private static readonly string TriggerNameOff = "off";

		[SerializeField]
		private float zeroAngle;

		[SerializeField]
		private bool increaseAngleClockwise = false;

		/// <summary>
		/// animation("on", "animate") effect controller
		/// </summary>
		private ProperLaserLightEffect properEffect;

		/// <summary>
		/// The randomized and round-trip effects each have two instances, used in turn. A new play
		/// of the same kind then calls Play on the other instance, not on the one that is current
		/// and is being passed to the interpolation as the source.
		/// </summary>
		private static readonly int SwappingLength = 2;
		/// <summary>
		/// "animateRandomize"/"animateRandomizePositive"/"animateRandomizeReverse" effect controller
		/// </summary>
		private RandomizedLaserLightEffect[] randomizedEffects;

		/// <summary>
		/// Swapping-Controllers
		/// 
		/// Swapping but Replacing will apply immediately.
		/// So we should use only one instance of RandomizedLaserLightEffect
		/// When you call PlayRandom() suddenly,
		/// Current Effect's color and rotation values will change by applying swapped-parameter immediately
		/// </summary>
		private int randomizedEffectIndex;

		/// <summary>
		/// Round Trip, power 2 
		/// </summary>
		private RoundTripLaserLightEffect[] roundTripEffects;
		private int roundTripEffectIndex;

		/// <summary>
		/// Interpolation by time
		/// </summary>
		private LaserLightInterpolation interpolation;

		/// <summary>
		/// raise-flashes
		/// </summary>
		private AnimatorController[] flashes;

		[SerializeField]
		private AnimatorController flashPrefab;

		/// <summary>
		/// Created at the scene root in GenerateFlashAndGlow to parent every flash and glow object.
		/// </summary>
		private GameObject flashParent;

		/// <summary>
		/// Surrounding light
		/// </summary>
		private AnimatorController[] glows;

		[SerializeField]
		private AnimatorController glowPrefab;

		/// <summary>
		/// Reference transform
		/// 
		/// Lasers are cloned from these reference
		/// Axis Z(before render pass) : Light Ray, Axis X : Normal
		/// </summary>
		[SerializeField]
		private GameObject[] emitters;

		/// <summary>
		/// The AnimatorController on this object; the first child of its transform parents the
		/// emitter objects built in CreateEmitters.
		/// </summary>
		private AnimatorController properAnimator;

		/// <summary>
		/// Filled at the end of Setup from each emitter's children in child order, so index k in
		/// both arrays refers to the same laser.
		/// </summary>
		private Dictionary<int, Transform[]> emitterIndexToLasers = new Dictionary<int, Transform[]>();
		private Dictionary<int, SpriteRenderer[]> emitterIndexToLaserSprites = new Dictionary<int, SpriteRenderer[]>();

		/// <summary>
		/// Current Playing Animation
		/// </summary>
		private ILaserLightAnimation currentAnimation;

		/// <summary>
		/// Both values are in milliseconds, since UpdateFadeOutState adds Time.deltaTime * 1000
		/// each frame.
		/// </summary>
		private int fadeOutTime;
		private int fadeOutTimeCount;
		private bool isFadingOut;

		private bool isInitialized;

		/// <summary>
		/// Taken from the last random or round-trip parameter, and Play leaves it unchanged. When
		/// set, emitters in the upper half of the index range are hidden and not tinted.
		/// </summary>
		private bool perfectMirror;

		#region 公開メソッド

		/// <summary>
		/// Starting from idle (no current animation) triggers every flash; otherwise the previous
		/// effect is blended into properEffect. Glows fire either way, and a running fade-out is
		/// cancelled so the new effect shows at full alpha.
		/// </summary>
		public void Play(string triggerName)
		{
			if (!isInitialized) return;

			properEffect.Play(triggerName);
			if (currentAnimation != null)
			{
				interpolation.Run(currentAnimation, properEffect);
			}
			if (currentAnimation == null)
			{
				PlayFlashAll();
			}
			PlayGlow();

			currentAnimation = properEffect;
			if (isFadingOut)
			{
				fadeOutTimeCount = 0;
				isFadingOut = false;
			}
		}

		/// <summary>
		/// Plays the instance at randomizedEffectIndex, then advances the index modulo 2 (0, 1, 0,
		/// ...). The next call therefore uses the other instance while this one can still be the
		/// interpolation source. PlayRoundTrip follows the same flow.
		/// </summary>
		public void PlayRandom(LaserLightRandomParameter param)
		{
			if (!isInitialized) return;

			randomizedEffects[randomizedEffectIndex].Play(param);
			if (currentAnimation != null)
			{
				interpolation.Run(currentAnimation, randomizedEffects[randomizedEffectIndex]);
			}
			PlayRandomizedRaiseFlash(param);
			PlayGlow();
			currentAnimation = randomizedEffects[randomizedEffectIndex];
			if (isFadingOut)
			{
				fadeOutTimeCount = 0;
				isFadingOut = false;
			}
			++randomizedEffectIndex;
			randomizedEffectIndex %= randomizedEffects.Length;
		}

		public void PlayRoundTrip(LaserLightRoundTripParameter param)
		{
			if (!isInitialized) return;

			roundTripEffects[roundTripEffectIndex].Play(param);
			if (currentAnimation != null)
			{
				interpolation.Run(currentAnimation, roundTripEffects[roundTripEffectIndex]);
			}
			PlayRoundTripRaiseFlash(param);
			PlayGlow();
			currentAnimation = roundTripEffects[roundTripEffectIndex];
			if (isFadingOut)
			{
				fadeOutTimeCount = 0;
				isFadingOut = false;
			}
			++roundTripEffectIndex;
			roundTripEffectIndex %= roundTripEffects.Length;
		}

		/// <summary>
		/// A nonzero fadeOutTime lets Update ramp alpha down and lets UpdateFadeOutState stop the
		/// effect later. Zero stops it at once and hides every laser sprite. Glows get the off
		/// trigger in both cases.
		/// </summary>
		public void Stop(int fadeOutTime)
		{
            if (!isInitialized) return;

			// Override current state
			if (isFadingOut)
			{
				return; // to avoid weird color patching
			}

			isFadingOut = true;
			this.fadeOutTime = fadeOutTime;
			this.fadeOutTimeCount = 0;
			// After an immediate stop, isFadingOut stays set because Update returns before
			// UpdateFadeOutState once no animation is current. Later Stop calls are therefore
			// ignored until a play call clears the flag.
			if (fadeOutTime == 0)
			{
				if (currentAnimation != null)
				{
					currentAnimation.Stop();
				}
				currentAnimation = null;
				foreach (SpriteRenderer[] laserSprites in emitterIndexToLaserSprites.Values)
				{
					for (int laserIndex = 0; laserIndex < laserSprites.Length; ++laserIndex)
					{
						laserSprites[laserIndex].enabled = false;
					}
				}
			}
			StopGlow();
		}

		public void Pause()
		{
			if (!isInitialized) return;

			for (int i = 0; i < randomizedEffects.Length; ++i)
			{
				RandomizedLaserLightEffect randomizedEffect = randomizedEffects[i];
				randomizedEffect.Pause();
			}
			for (int i = 0; i < randomizedEffects.Length; ++i)
			{
				RoundTripLaserLightEffect roundTripEffect = roundTripEffects[i];
				roundTripEffect.Pause();
			}
			properEffect.Pause();
			interpolation.Pause();
		}

		public void Resume()
		{
			if (!isInitialized) return;

			for (int i = 0; i < randomizedEffects.Length; ++i)
			{
				RandomizedLaserLightEffect randomizedEffect = randomizedEffects[i];
				randomizedEffect.Resume();
			}
			for (int i = 0; i < randomizedEffects.Length; ++i)
			{
				RoundTripLaserLightEffect roundTripEffect = roundTripEffects[i];
				roundTripEffect.Resume();
			}
			properEffect.Resume();
			interpolation.Resume();
		}

		#endregion

		/// <summary>
		/// Order matters: properEffect must exist before GenerateSprites, which replaces the
		/// serialized emitters with new empty objects and clones laser sprites from properEffect's
		/// origins into them. Only after that are the origin sprites hidden and the flashes and
		/// glows placed at the new emitter positions.
		/// </summary>
		public void Setup()
		{
			properAnimator = this.GetComponent<AnimatorController>();

			// Effect Controllers
			properEffect = new ProperLaserLightEffect(properAnimator, emitters);

			randomizedEffects = new RandomizedLaserLightEffect[SwappingLength];
			for (int i = 0; i < SwappingLength; ++i)
			{
				randomizedEffects[i] = new RandomizedLaserLightEffect(emitters.Length, laserCountMax, zeroAngle, increaseAngleClockwise);
			}
			
			roundTripEffects = new RoundTripLaserLightEffect[SwappingLength];
			for (int i = 0; i < SwappingLength; ++i)
			{
				roundTripEffects[i] = new RoundTripLaserLightEffect(emitters.Length, laserCountMax, zeroAngle, increaseAngleClockwise);
			}

			randomizedEffectIndex = 0;
			roundTripEffectIndex = 0;

			interpolation = new LaserLightInterpolation(emitters.Length, laserCountMax);

			GenerateSprites();
			properEffect.HideOriginSprites();
			GenerateFlashAndGlow();

			isInitialized = true;

			// Each new emitter's children are the clones made in GenerateSprites, so Update can
			// index the cached transforms and sprites by laser index.
			for (int emitterIndex = 0; emitterIndex < emitters.Length; ++emitterIndex)
			{
				List<Transform> transforms = new List<Transform>();
				List<SpriteRenderer> sprites = new List<SpriteRenderer>();
				GameObject parent = emitters[emitterIndex];
				int cnt = parent.transform.childCount;
				for (int laserIndex = 0; laserIndex < cnt; ++laserIndex)
				{
					Transform t = parent.transform.GetChild(laserIndex);
					SpriteRenderer s = t.GetComponentInChildren<SpriteRenderer>();
					transforms.Add(t);
					sprites.Add(s);
				}

				emitterIndexToLasers[emitterIndex] = transforms.ToArray();
				emitterIndexToLaserSprites[emitterIndex] = sprites.ToArray();
			}
		}

		private void Update()
		{
            if (!isInitialized) return;
			if(currentAnimation == null)
			{
				return;
			}
			// Every effect instance advances each frame, not only the current one.
			for (int i = 0; i < randomizedEffects.Length; ++i)
			{
				RandomizedLaserLightEffect randomizedEffect = randomizedEffects[i];
				randomizedEffect.Update();
			}
			for (int i = 0; i < roundTripEffects.Length; ++i)
			{
				RoundTripLaserLightEffect roundTripEffect = roundTripEffects[i];
				roundTripEffect.Update();
			}

			// Fade alpha falls linearly; with fadeOutTime 500 and 250 ms elapsed, it is 0.5.
			// Multiplying the sprite color by it scales rgb as well as alpha.
			float globalAlpha = 1f; 
			if (isFadingOut && (fadeOutTime > 0))
			{
				globalAlpha = 1f - ((float)fadeOutTimeCount) / ((float)fadeOutTime);
				globalAlpha = Mathf.Clamp01(globalAlpha);
			}

			bool isRunning = interpolation.IsRunning();
			for (int emitterIndex = 0; emitterIndex < emitters.Length; ++emitterIndex)
			{
				GameObject parent = emitters[emitterIndex];
				Transform[] lasers = emitterIndexToLasers[emitterIndex];
				SpriteRenderer[] sprites = emitterIndexToLaserSprites[emitterIndex];
				int count = currentAnimation.GetLaserCount(emitterIndex);

				// In mirror mode the upper half is hidden: with 4 emitters that is indices 2 and
				// 3, and with 5 it is indices 2 to 4.
				if (perfectMirror && emitterIndex >= (emitters.Length / 2))
				{
					for (int laserIndex = 0; laserIndex < sprites.Length; ++laserIndex)
					{
						sprites[laserIndex].enabled = false;
					}
					continue;
				}

				// While blending, colors and rotations come from the interpolation up to its own
				// laser count, and sprites past that count keep their previous state.
				if (isRunning)
				{
					int runningCount = interpolation.GetRunningLaserCount(emitterIndex);
					for (int laserIndex = 0; laserIndex < runningCount; ++laserIndex)
					{
						Color color = interpolation.GetColor(emitterIndex, laserIndex);
						var sprite = sprites[laserIndex];
						sprite.enabled = (color.a > 0.0f);
						if (sprite.enabled)
						{
							lasers[laserIndex].rotation = interpolation.GetRotation(emitterIndex, laserIndex);
							sprite.color = color * globalAlpha;
						}
					}
				}
				else
				{
					for (int laserIndex = 0; laserIndex < count; ++laserIndex)
					{
						Color color = currentAnimation.GetLaserColor(emitterIndex, laserIndex);
						var sprite = sprites[laserIndex];
						sprite.enabled = (color.a > 0.0f);
						if (sprite.enabled)
						{
							lasers[laserIndex].rotation = currentAnimation.GetLaserRotation(emitterIndex, laserIndex);
							sprite.color = color * globalAlpha;
						}
					}
					// Lasers beyond the current effect's count for this emitter are hidden.
					for (int laserIndex = count; laserIndex < lasers.Length; ++laserIndex)
					{
						sprites[laserIndex].enabled = false;
					}
				}
			}

			// The interpolation advances only after this frame's values are read. The fade may
			// then end the animation, and the flashes take their tint from the sprite states just
			// set.
			interpolation.Update();

			UpdateFadeOutState();
			UpdateFlashColor();
		}
				
		/// <summary>
		/// create Laser sprites by clone
		/// </summary>
		private void GenerateSprites()
		{
			/*
			 * properEmitters are referenced when HideOriginSprites(); is called, but..
			 * we want to do cloning. 
			 */
			emitters = CreateEmitters();

			for (int i = 0; i < emitters.Length; ++i)
			{
				for (int j = 0; j < laserCountMax; ++j)
				{
					this.CreateSpriteObject(properEffect.GetOriginToCloneLaser(i), emitters[i]);
				}
			}
		}

		#region GenerateSprites methods
		private GameObject CreateSpriteObject(GameObject originToCloneLaser, GameObject parent)
		{
			// clone first
			GameObject ret = Object.Instantiate(originToCloneLaser, parent.transform) as GameObject;

			// Make it Invisible. Alpha 0
			ret.GetComponentInChildren<SpriteRenderer>().color = EffectUtil.ClearWhite;
			return ret;
		}

		/// <summary>
		/// Dummy Empty game objects , just reference
		/// </summary>
		/// <returns>new array of game object</returns>
		private GameObject[] CreateEmitters()
		{
			// Makes one empty object per emitter that properEffect reports, placed at its position
			// under the animator's first child; the result replaces the serialized emitters array.
			int properEmittersLength = properEffect.GetEmitterCount();
			GameObject[] ret = new GameObject[properEmittersLength];
			for (int i = 0; i < properEmittersLength; ++i)
			{
				ret[i] = new GameObject("LaserLightImage");
				ret[i].transform.SetParent(properAnimator.transform.GetChild(0));
				ret[i].transform.position = properEffect.GetEmitterPosition(i);
			}

			return ret;
		}
		#endregion // CreateSprites

		/// <summary>
		/// Elapsed time is truncated to whole milliseconds each frame. At 16 ms per frame, a 500 ms
		/// fade ends on the 32nd frame, when 512 exceeds 500. Ending the fade stops and clears the
		/// current animation, so Update returns early from then on.
		/// </summary>
		private void UpdateFadeOutState()
		{
			if (!isFadingOut)
			{
				return;
			}

			fadeOutTimeCount += (int)(Time.deltaTime * 1000f);
			if(fadeOutTimeCount > fadeOutTime)
			{
				isFadingOut = false;
				if (currentAnimation != null)
				{
					currentAnimation.Stop();
					currentAnimation = null;
				}
			}
		}

		/// <summary>
		/// create raise-flash and surrounding light 
		/// </summary>
		private void GenerateFlashAndGlow()
		{
			// Makes one flash and one glow per emitter at that emitter's world position, gathered
			// under a new FlashParent object.
			int emittersLength = emitters.Length;
			flashes = new AnimatorController[emittersLength];
			glows = new AnimatorController[emittersLength];
			flashParent = new GameObject("FlashParent");

			for (int i = 0; i < emittersLength; ++i)
			{
				flashes[i] = Object.Instantiate<AnimatorController>(flashPrefab);
				flashes[i].transform.position = emitters[i].transform.position;
				flashes[i].transform.SetParent(flashParent.transform);

				glows[i] = Object.Instantiate<AnimatorController>(glowPrefab);
				glows[i].transform.position = emitters[i].transform.position;
				glows[i].transform.SetParent(flashParent.transform);
			}

		}

		#region Play methods

		/// <summary>
		/// An emitter flashes when its parameter has MaxNumber above 0 and the current animation is
		/// not already playing it. With PerfectMirror, emitter i reads parameter min(n-1-i, i), so
		/// n = 4 gives 0, 1, 1, 0. With an odd n, the middle emitter never flashes.
		/// </summary>
		private void PlayRandomizedRaiseFlash(LaserLightRandomParameter param)
		{
			perfectMirror = param.PerfectMirror;
			bool[] activeTable = new bool[flashes.Length];
			for (int i = 0; i < flashes.Length; ++i)
			{
				int sourceIndex = i;
				if (param.PerfectMirror)
				{
					sourceIndex = Mathf.Min(flashes.Length - i - 1, i);
				}
				activeTable[i] = param.SeparateParameters[sourceIndex].MaxNumber > 0;
				if (currentAnimation != null)
				{
					activeTable[i] &= (!currentAnimation.IsPlaying(i));
				}
				if (param.PerfectMirror && (i * 2 + 1) == flashes.Length)
				{
					activeTable[i] = false;
				}
			}
			PlayFlash(activeTable);
			SetMirrorState(param.PerfectMirror);
		}

		/// <summary>
		/// Uses the same table logic as PlayRandomizedRaiseFlash, here for round-trip parameters.
		/// </summary>
		private void PlayRoundTripRaiseFlash(LaserLightRoundTripParameter param)
		{
			perfectMirror = param.PerfectMirror;
			bool[] activeTable = new bool[flashes.Length];
			for (int i = 0; i < flashes.Length; ++i)
			{
				int sourceIndex = i;
				if (param.PerfectMirror)
				{
					sourceIndex = Mathf.Min(flashes.Length - i - 1, i);
				}
				activeTable[i] = param.SeparateParameters[sourceIndex].MaxNumber > 0;
				if (currentAnimation != null)
				{
					activeTable[i] &= (!currentAnimation.IsPlaying(i));
				}
				if (param.PerfectMirror && (i * 2 + 1) == flashes.Length)
				{
					activeTable[i] = false;
				}
			}
			PlayFlash(activeTable);
			SetMirrorState(param.PerfectMirror);
		}

		/// <summary>
		/// A null table, or one whose length differs from the flash count, is ignored.
		/// </summary>
		private void PlayFlash(bool[] activeTable)
		{
			if (activeTable == null)
			{
				return;
			}
			if (activeTable.Length != this.flashes.Length)
			{
				return;
			}
			for (int i = 0; i < flashes.Length; ++i)
			{
				if (activeTable[i])
				{
					flashes[i].SetTrigger(TriggerNameOn);
				}
			}
		}

		private void PlayFlashAll()
		{
			for (int i = 0; i < flashes.Length; ++i)
			{
				flashes[i].SetTrigger(TriggerNameOn);
				glows[i].SetTrigger(TriggerNameOn);
			}
		}
		#endregion

		/// <summary>
		/// Tints each flash and glow with laser 0 of its emitter, taken from the interpolation
		/// while it runs, with alpha forced to 1. Emitters whose laser 0 sprite is hidden, or that
		/// mirror mode hides, keep their previous tint.
		/// </summary>
		private void UpdateFlashColor()
		{
			if (currentAnimation == null)
			{
				return;
			}

			for (int i = 0; i < flashes.Length; ++i)
			{
				if (perfectMirror && i >= (flashes.Length / 2))
				{
					continue;
				}

				if (!emitterIndexToLaserSprites[i][0].enabled)
				{
					continue;
				}

				Color color = currentAnimation.GetLaserColor(i, 0);
				if (interpolation.IsRunning())
				{
					color = interpolation.GetColor(i, 0);
				}
				color.a = 1f;
				
				flashes[i].GetComponentInChildren<SpriteRenderer>(true).material.SetColor("_TintColor", color);
				glows[i].GetComponentInChildren<SpriteRenderer>(true).material.SetColor("_TintColor", color);
			}
		}

		#region StopGlow methods
		private void PlayGlow()
		{
			for (int i = 0; i < flashes.Length; ++i)
			{
				glows[i].SetTrigger(TriggerNameOn);
			}
		}

		private void StopGlow()
		{
			for (int i = 0; i < flashes.Length; ++i)
			{
				glows[i].SetTrigger(TriggerNameOff);
			}
		}
		#endregion

		#region PerfectMirror
		/// <summary>
		/// Mirror mode puts lower-half flash and glow renderers on the LiveMirroringEffect layer
		/// and upper-half ones on UI. It also enables only lower-half laser renderers and moves all
		/// of them to LiveMirroringEffect. Turning mirror off returns every renderer to Default and
		/// leaves the enabled flags to Update.
		/// </summary>
		private void SetMirrorState(bool mirror)
		{
			for (int i = 0; i < flashes.Length; ++i)
			{
				var renders = glows[i].gameObject.GetComponentsInChildren<Renderer>(true);
				for (int c = 0; c < renders.Length; c++)
				{
					if (mirror)
					{
						if (i < flashes.Length / 2)
							renders[c].gameObject.layer = LayerMask.NameToLayer("LiveMirroringEffect");
						else
							renders[c].gameObject.layer = LayerMask.NameToLayer("UI");
					}
					else
					{
						renders[c].gameObject.layer = LayerMask.NameToLayer("Default");
					}
				}

				renders = flashes[i].gameObject.GetComponentsInChildren<Renderer>(true);
				for (int c = 0; c < renders.Length; c++)
				{
					if (mirror)
					{
						if (i < flashes.Length / 2)
							renders[c].gameObject.layer = LayerMask.NameToLayer("LiveMirroringEffect");
						else
							renders[c].gameObject.layer = LayerMask.NameToLayer("UI");
					}
					else
					{
						renders[c].gameObject.layer = LayerMask.NameToLayer("Default");
					}
				}

				renders = emitters[i].gameObject.GetComponentsInChildren<Renderer>(true);
				for (int c = 0; c < renders.Length; c++)
				{
					if (mirror)
					{
						renders[c].enabled = (i < flashes.Length / 2);
						renders[c].gameObject.layer = LayerMask.NameToLayer("LiveMirroringEffect");
					}
					else
					{
						renders[c].gameObject.layer = LayerMask.NameToLayer("Default");
					}
				}
			}
		}
		#endregion
	}
}
