/*
 * Drives one layer of stage lighting: it turns the template beams handed to ProperSpotLightEffect
 * into per-emitter spotlight sprites, plus a flash and a glow object for each emitter, and then
 * rotates, colours and fades them every frame. Play, PlayRandom and PlayRoundTrip pick the next
 * effect, hand the old and new effects to SpotLightInterpolation for a blended change-over, fire
 * the flash/glow triggers and mark the material map dirty. Update advances the effects and the
 * interpolation, writes rotation and colour to each beam, advances any fade-out, and rebuilds or
 * updates the shared flash/glow materials. Setup must run before anything else, because every
 * public method returns early until it finishes.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Penguin.View.LivePerformance {

	/// <summary>
	/// スポットライトのアニメーションなど
	/// ライブステージ全体の照明を制御する。
	/// 照明は常に一つのパターンが動くとは限らないため、
	/// 同時にステージ全体の照明が行う演出の数だけ、このクラスのインスタンスを動かす必要がある。
	/// 新たにアニメーションのチェンジがあった際などを補間する補間クラスを持つ。
	/// </summary>
	public class SpotLightController : MonoBehaviour {
		// トリガ名「on」「off」
		private static readonly string TriggerNameOn = "on";
		private static readonly string TriggerNameOff = "off";

		// スポットライト演出を交代で切り替えるときの 1 セットのスポットライトの数
		// 連続でフェードアウト・インさせると見た目が微妙になるため交代で切り換える仕様にしている
		private static readonly int SwappingLength = 2;

		/// <summary>
		/// Plays the named trigger clips through the Animator found in Setup; it also supplies the
		/// emitter count, positions and template beams.
		/// </summary>
		private ProperSpotLightEffect properEffect; // Properパターン演算系

		/// <summary>
		/// Two instances are used in turn so that a new random pattern never overwrites the
		/// instance it is blending away from.
		/// </summary>
		private RandomizedSpotLightEffect[] randomizedEffects; // Randomパターン演算系
		private int randomizedEffectIndex; // 使用番号

		private RoundTripSpotLightEffect[] roundTripEffects; // RoundTripパターン演算系
		private int roundTripEffectIndex; // 使用番号

		/// <summary>
		/// Blends rotation and colour from the previous effect to the new one; while it runs, its
		/// values override those of currentAnimation.
		/// </summary>
		private SpotLightInterpolation interpolation; // 補完動作生成との動作クラス

		private AnimatorController[] flashes; // 光源の光りエフェクトへの参照
		private GameObject flashParent;
		private AnimatorController[] glows; // グロー
		[SerializeField]
		private AnimatorController flashPrefab; //反射用スプライト
		[SerializeField]
		private AnimatorController glowPrefab; //反射用スプライト

		[SerializeField] //スポットライトのUnityEngin.GameObject
		private GameObject[] beams;
		/// <summary>
		/// The AnimatorController on this GameObject; the emitters are parented under its first
		/// child.
		/// </summary>
		private AnimatorController properAnimator;

		[SerializeField]
		private float zeroAngle; // スポットライトの 0°とみなす角度。

		[SerializeField]
		private bool increaseAngleClockwise; // スポットライトの角度が時計回りに増加する設定なら true

		private ISpotLightAnimation currentAnimation; // 現在のアニメーション

		/// <summary>
		/// Milliseconds, compared against fadeOutTimeCount, which is accumulated from
		/// Time.deltaTime.
		/// </summary>
		private int fadeOutTime; // フェードアウトタイム
		private int fadeOutTimeCount; // フェードアウト中のカウンタ
		private bool isFadingOut; // フェードアウト中かどうかのフラグ
		private bool isInitialized; // 初期化の完了
		/// <summary>
		/// Set from the last random or round-trip parameter; while true, only the first half of the
		/// beams is rendered.
		/// </summary>
		private bool perfectMirror;

		// マテリアルプールに使用されているマテリアル番号。
		// flashes の i 番目の光源は、フラッシュ演出用マテリアル、グロー演出用マテリアルの i 番目のマテリアルの色を適用させる。
		// ただし、フラッシュ演出用マテリアルの i 番目、グロー演出用マテリアルの i 番目が同じ色になる場合があるため、
		// そのとき、flashes のみそのカラーに当てはまるマテリアルの番号を格納しておき、
		// flashes はこの flashMaterialMap に従って、マテリアルの色を適用することで、i 番目のマテリアルを直接適用するよりも、数を減らす。
		private int[] flashMaterialMap; // マテリアルマッパ

		// フラッシュ演出に使用する 2 つのマテリアルプール、flashMaterialMap を参照する。
		private Material[] flashMaterialPool; // マテリアルプール
		private Material[] glowMaterialPool; // マテリアルプール

		// 色の更新待ち状態
		private bool flashColorAssignDirty;

		/// <summary>
		/// 指定したアニメーションを再生する。
		/// </summary>
		/// <param name="triggerName">再生するアニメーションを表すトリガー名。</param>
		public void Play(string triggerName) {
			// Returns before Setup has run, as every public entry point does.
			if (!isInitialized) return;
			properEffect.Play(triggerName);
			if (currentAnimation != null) {
				// Interpolation must start before currentAnimation is replaced, because it needs
				// the outgoing effect as its source.
				interpolation.Run(currentAnimation, properEffect);
			}
			if (currentAnimation == null) {
				//グロー制御
				PlayFlashAll();
			}

			// Replacing the animation also cancels a pending fade-out, so a Stop followed by a
			// Play keeps the lights on.
			currentAnimation = properEffect;

			if (isFadingOut) {
				fadeOutTimeCount = 0;
				isFadingOut = false;
			}
			// The flash material grouping is rebuilt on the next Update, once the new effect's
			// colours are readable.
			flashColorAssignDirty = true;
		}

		/// <summary>
		/// 指定したパラメータでランダム演出を再生する。
		/// </summary>
		/// <param name="param">再生の細かい設定。</param>
		public void PlayRandom(SpotLightRandomParameter param) {
			if (!isInitialized) return;
			// Example: the first call plays instance 0; the second plays instance 1 and
			// interpolates from instance 0, which is still intact.
			randomizedEffects[randomizedEffectIndex].Play(param);
			if (currentAnimation != null) {
				interpolation.Run(currentAnimation, randomizedEffects[randomizedEffectIndex]);
			}
			//グロー制御
			PlayRandomizedRaiseFlash(param);

			currentAnimation = randomizedEffects[randomizedEffectIndex];

			if (isFadingOut) {
				fadeOutTimeCount = 0;
				isFadingOut = false;
			}
			// Advanced only after currentAnimation points at this instance, so the next call plays
			// the other slot; with SwappingLength 2 it alternates 0, 1, 0, 1.
			randomizedEffectIndex++;
			randomizedEffectIndex %= randomizedEffects.Length;
			flashColorAssignDirty = true;
		}

		/// <summary>
		/// 指定したパラメータでラウンドトリップ演出を再生する。
		/// </summary>
		/// <param name="param">再生の細かい設定。</param>
		public void PlayRoundTrip(SpotLightRoundTripParameter param) {
			if (!isInitialized) return;
			roundTripEffects[roundTripEffectIndex].Play(param);
			if (currentAnimation != null) {
				interpolation.Run(currentAnimation, roundTripEffects[roundTripEffectIndex]);
			}
			//グロー制御
			PlayRoundTripRaiseFlash(param);
			currentAnimation = roundTripEffects[roundTripEffectIndex];
			if (isFadingOut) {
				fadeOutTimeCount = 0;
				isFadingOut = false;
			}
			roundTripEffectIndex++;
			roundTripEffectIndex %= roundTripEffects.Length;

			flashColorAssignDirty = true;
		}

		/// <summary>
		/// 再生を停止する。
		/// </summary>
		/// <param name="fadeOutTime">フェードアウトにかける時間。</param>
		public void Stop(int fadeOutTime) {
			if (!isInitialized) return;
			// A second Stop during a fade is ignored, so the first duration stands.
			if (isFadingOut) {
				return;
			}
			//グロー消しこみ
			isFadingOut = true;
			this.fadeOutTime = fadeOutTime;
			fadeOutTimeCount = 0;
			// A zero duration stops at once: UpdateFadeOutState would never run for it, because
			// Update returns while currentAnimation is null. The sprites are therefore hidden here
			// directly.
			if (fadeOutTime == 0 && currentAnimation != null) {
				currentAnimation.Stop();
				StopGlow();
				currentAnimation = null;
				for (var i = 0; i < beams.Length; i++) {
					beams[i].transform.GetComponentInChildren<SpriteRenderer>().enabled = false;
				}
			}
		}

		/// <summary>
		/// 再生を一時停止する。
		/// </summary>
		public void Pause() {
			if (!isInitialized) return;
			for (var i = 0; i < randomizedEffects.Length; i++) {
				var ef = randomizedEffects[i];
				ef.Pause();
			}
			for (var i = 0; i < randomizedEffects.Length; i++) {
				var ef = roundTripEffects[i];
				ef.Pause();
			}
			properEffect.Pause();
			interpolation.Pause();
		}

		/// <summary>
		/// 一時停止している再生を再開する。
		/// </summary>
		public void Resume() {
			if (!isInitialized) return;
			for (var i = 0; i < randomizedEffects.Length; i++) {
				var ef = randomizedEffects[i];
				ef.Resume();
			}
			for (var i = 0; i < randomizedEffects.Length; i++) {
				var ef = roundTripEffects[i];
				ef.Resume();
			}
			properEffect.Resume();
			interpolation.Resume();
		}

		/// <summary>
		/// ライトの画像を再生する対象の Animator を動的に割り当てる。
		/// </summary>
		public void Setup() {
			// Order matters: properEffect is built from the serialized beams, and the random and
			// round-trip effects and the interpolation take the serialized beams' count before
			// GenerateSprites replaces beams with the generated emitters.
			properAnimator = GetComponent<AnimatorController>();
			properEffect = new ProperSpotLightEffect(properAnimator, beams);
			randomizedEffects = new RandomizedSpotLightEffect[SwappingLength];
			for (int i = 0; i < SwappingLength; i++) {
				randomizedEffects[i] = new RandomizedSpotLightEffect(beams.Length, zeroAngle, increaseAngleClockwise);
			}
			roundTripEffects = new RoundTripSpotLightEffect[SwappingLength];
			for (int i = 0; i < SwappingLength; i++) {
				roundTripEffects[i] = new RoundTripSpotLightEffect(beams.Length, zeroAngle, increaseAngleClockwise);
			}
			randomizedEffectIndex = 0;
			roundTripEffectIndex = 0;
			interpolation = new SpotLightInterpolation(beams.Length);

			// From here on, beams holds the generated emitters, so flashes and glows are placed at
			// their positions.
			GenerateSprites();
			properEffect.HideOriginSprites(); //各スポットライトエフェクトにreferenceを渡したのでここでオリジナルは非表示にする。

			GenerateFlashAndGlow();
			// Must be allocated before SetupFlashColorMapAsSeparate, which fills it.
			flashMaterialMap = new int[flashes.Length];
			SetupFlashColorMapAsSeparate();

			isInitialized = true;
		}

		/// <summary>
		/// スポットライトの色と角度を更新する。
		/// </summary>
		private void Update() {

			if (!isInitialized) {
				return;
			}
			// After a stop nothing is updated, so beams keep whatever colour and visibility they
			// had last.
			if (currentAnimation == null) {
				return;
			}


			for (var i = 0; i < randomizedEffects.Length; i++) {
				var ef = randomizedEffects[i];
				ef.Update();
			}
			for (var i = 0; i < roundTripEffects.Length; i++) {
				var ef = roundTripEffects[i];
				ef.Update();
			}
			interpolation.Update();
			UpdateTransformAndColor();

			// The fade is applied in UpdateTransformAndColor with the count from the previous
			// frame, and the count is then advanced for the next one.
			UpdateFadeOutState();
			UpdateFlashColor();
		}

		/// <summary>
		/// スポットライトの角度、色を更新する。
		/// </summary>
		private void UpdateTransformAndColor() {

			float fade = 1f;
			if (isFadingOut && fadeOutTime > 0) {
				// Linear fade from 1 to 0; for example, fadeOutTime 500 and a count of 250 give a
				// fade of 0.5.
				fade = 1f - ((float)fadeOutTimeCount / (float)fadeOutTime);
				fade = Mathf.Clamp01(fade);
			}

			for (var i = 0; i < beams.Length; i++) {
				GameObject beam = beams[i];
				var rotation = Quaternion.identity;
				if (currentAnimation != null) {
					rotation = currentAnimation.GetSpotRotation(i);
				}
				// A running interpolation overrides the effect's own rotation, and below its
				// colour, for a smooth change-over.
				if (interpolation.IsRunning()) {
					rotation = interpolation.GetRotation(i);
				}
				beam.transform.rotation = rotation;
				Color color = EffectUtil.ClearWhite;
				if (currentAnimation != null) {
					color = currentAnimation.GetSpotColor(i);
				}
				if (interpolation.IsRunning()) {
					color = interpolation.GetColor(i);
				}
				var spriteRenderer = beam.transform.GetComponentInChildren<SpriteRenderer>();
				// Scaling the whole Color also scales alpha, so the beam becomes transparent as
				// the fade goes on.
				spriteRenderer.color = color * fade;
				//レンダラーをOFF
				if (perfectMirror) {
					// With mirroring, only indices below half are drawn; for example, 5 beams draw
					// indices 0 and 1, and the mirror layer supplies the other side.
					spriteRenderer.enabled = (color.a > 0) && (i < beams.Length / 2);
				} else {
					spriteRenderer.enabled = color.a > 0;
				}
			}
		}

		/// <summary>
		/// 照明器具とスポットライトの表示エフェクトを生成する。
		/// </summary>
		private void GenerateSprites() {
			//照明器具を生成
			beams = CreateEmitters();
			//スポットライトを照明器具に割り当てる。
			for (var i = 0; i < beams.Length; i++) {
				// Each emitter gets a clone of the matching template beam, and the templates are
				// then hidden in Setup.
				CreateSpriteObject(properEffect.GetOriginToCloneBeam(i), beams[i]);
			}
		}

		/// <summary>
		/// 指定したスプライト表示エフェクトのインスタンスを生成する。
		/// </summary>
		/// <param name="originToCloneSpot">複製元のスポットライト。</param>
		/// <param name="parent">親にする照明器具。</param>
		private GameObject CreateSpriteObject(GameObject originToCloneSpot, GameObject parent) {
			//スポットライトの生成。
			var go = Object.Instantiate(originToCloneSpot, parent.transform); //Instantiateしただけだとアクティブになってる、、
			// Cloned beams start as ClearWhite so they are not visible before the first Update
			// colours them.
			go.GetComponentInChildren<SpriteRenderer>().color = EffectUtil.ClearWhite;
			return go;
		}

		//照明器具の生成
		private GameObject[] CreateEmitters() {
			int count = properEffect.GetEmitterCount();
			GameObject[] outs = new GameObject[count];
			//スポットライト生成位置
			for (var i = 0; i < count; i++) {
				outs[i] = new GameObject("SpotLightImage");
				// The emitter is parented first and then given its world position from
				// properEffect, so the parent transform does not shift it.
				outs[i].transform.SetParent(properAnimator.transform.GetChild(0));
				outs[i].transform.position = properEffect.GetEmitterPosition(i);
			}
			return outs;
		}

		/// <summary>
		/// フェードアウトの状態を更新する。
		/// </summary>
		private void UpdateFadeOutState() {
			if (!isFadingOut) {
				return;
			}

			// Truncated to whole milliseconds; at 60 fps each frame adds 16, not 16.67.
			fadeOutTimeCount += (int)(Time.deltaTime * 1000); //Msecに変換

			// The test is strictly greater, so the fade ends on the first frame whose count passes
			// the duration.
			if (fadeOutTimeCount > fadeOutTime) {
				isFadingOut = false;
				if (currentAnimation != null) {
					currentAnimation.Stop();
					StopGlow();
					currentAnimation = null;
				}
			}
		}

		//グロー類を生成
		private void GenerateFlashAndGlow() {
			int count = beams.Length;
			flashes = new AnimatorController[count];
			glows = new AnimatorController[count];
			// A new root object holds all flashes and glows, kept apart from the beam hierarchy.
			flashParent = new GameObject("FlashParent");
			for (int i = 0; i < count; i++) {
				flashes[i] = GameObject.Instantiate(flashPrefab);
				flashes[i].transform.position = beams[i].transform.position;
				flashes[i].transform.SetParent(flashParent.transform);
				glows[i] = GameObject.Instantiate(glowPrefab);
				glows[i].transform.position = beams[i].transform.position;
				glows[i].transform.SetParent(flashParent.transform);
			}
		}
		private void PlayRandomizedRaiseFlash(SpotLightRandomParameter param) {
			perfectMirror = param.PerfectMirror;
			bool[] play = new bool[flashes.Length];
			for (int i = 0; i < flashes.Length; i++) {
				int index = i;
				if (param.PerfectMirror) {
					// Mirrors the parameter index around the centre; with 5 flashes, i = 0..4
					// reads parameters 0, 1, 2, 1, 0.
					index = Mathf.Min(flashes.Length - i - 1, i);
				}
				//演出のOn,Offだけを見る
				play[i] = param.SeparateParameters[index].On;
				//現在の走査状態が交換先と同じならグロー演出を打たない。
				if (currentAnimation != null) {
					// Skips the flash for a light that is already lit in the outgoing animation,
					// so only lights that switch on flash.
					play[i] = play[i] && !currentAnimation.IsPlaying(i);
				}
				//PerfectMirror時中心にある光源はミラー演出を抜く
				if (param.PerfectMirror && (i * 2 + 1) == flashes.Length) {
					play[i] = false;
				}
			}
			PlayFlash(play);
			SetMirrorState(param.PerfectMirror);
		}

		private void PlayRoundTripRaiseFlash(SpotLightRoundTripParameter param) {
			perfectMirror = param.PerfectMirror;
			bool[] play = new bool[flashes.Length];
			for (int i = 0; i < flashes.Length; i++) {
				int index = i;
				if (param.PerfectMirror) {
					// Same mirror mapping as the random version: the right half reuses the left
					// half's parameters in reverse.
					index = Mathf.Min(flashes.Length - i - 1, i);
				}
				//演出のOn,Offだけを見る
				play[i] = param.SeparateParameters[index].On;
				//現在の走査状態が交換先と同じならグロー演出を打たない。
				if (currentAnimation != null) {
					// Lights already lit in the outgoing animation get no new flash.
					play[i] = play[i] && !currentAnimation.IsPlaying(i);
				}
				//PerfectMirror時中心にある光源はミラー演出を抜く
				if (param.PerfectMirror && (i * 2 + 1) == flashes.Length) {
					play[i] = false;
				}
			}
			PlayFlash(play);
			SetMirrorState(param.PerfectMirror);
		}

		private void PlayFlash(bool[] activeTable) {
			if (activeTable == null) {
				return;
			}
			// A table whose length differs from the flashes is ignored entirely rather than
			// applied in part.
			if (activeTable.Length != flashes.Length) {
				return;
			}
			for (int i = 0; i < flashes.Length; i++) {
				if (activeTable[i]) {
					flashes[i].SetTrigger(TriggerNameOn);
					glows[i].SetTrigger(TriggerNameOn);
				}
			}
		}

		/// <summary>
		/// Used only when nothing was playing before Play, so there is no outgoing state to compare
		/// against.
		/// </summary>
		private void PlayFlashAll() {
			for (int i = 0; i < flashes.Length; i++) {
				flashes[i].SetTrigger(TriggerNameOn);
				glows[i].SetTrigger(TriggerNameOn);
			}
		}

		private void UpdateFlashColor() {
			if (currentAnimation == null) {
				return;
			}

			if (flashColorAssignDirty) {
				UpdateFlashColorMap();
				flashColorAssignDirty = false;
			}

			// Each light writes its current colour into the pooled material selected by
			// flashMaterialMap, so lights that share an entry share the tint.
			for (int i = 0; i < flashes.Length; i++) {
				var color = currentAnimation.GetSpotColor(i);
				if (interpolation.IsRunning()) {
					color = interpolation.GetColor(i);
				}
				// 同じ色の光源は同じマテリアルを共有しているため、
				// flashMaterialMap に従ってマテリアルプールの色を上書きする
				int mapIndex = flashMaterialMap[i];
				// _TintColor is set on the pooled copies made in SetupFlashColorMapAsSeparate, not
				// on the prefab's material.
				flashMaterialPool[mapIndex].SetColor("_TintColor", color);
				glowMaterialPool[mapIndex].SetColor("_TintColor", color);
			}
		}

		// flashMaterialMap に従って、 flashes の行う演出が利用するマテリアルを割り当てる。
		// flashes, flashMaterialMap, flashMaterialPool は一致する要素数を持つこと。
		private void UpdateFlashColorMap() {
			// Groups lights by exact Color equality; for example, colours red, blue, red map to
			// pool indices 0, 1, 0, and only two materials are used.
			var colorToIndex = new Dictionary<Color, int>();
			var materialPoolIndex = 0;

			// 新しい複製を作らずに既存のマテリアル変更を行う
			// シーン内のマテリアルを更新のたびに切り直すことがなくなるので、パフォーマンスが多少上がるはずのため
			for (var i = 0; i < flashes.Length; i++) {
				var anim = currentAnimation;
				var color = anim.GetSpotColor(i);
				if (!colorToIndex.ContainsKey(color)) {
					colorToIndex.Add(color, materialPoolIndex);
					++materialPoolIndex;
				}

				var targetMaterialPoolIndex = colorToIndex[color];
				flashMaterialMap[i] = targetMaterialPoolIndex;
				// sharedMaterial assigns the pooled instance itself, so changing its colour later
				// affects every light mapped to it.
				flashes[i].GetComponentInChildren<SpriteRenderer>(true).sharedMaterial = flashMaterialPool[targetMaterialPoolIndex];
				glows[i].GetComponentInChildren<SpriteRenderer>(true).sharedMaterial = glowMaterialPool[targetMaterialPoolIndex];
			}
		}

		// 複製した「それぞれ異色のマテリアル」を作り、flashMaterialPool, flashMaterialMap を更新する。
		// flashes とサイズが同じである前提
		private void SetupFlashColorMapAsSeparate() {
			// The pools are created once; later calls only reset the map and the assignments.
			if (flashMaterialPool == null) {
				flashMaterialPool = new Material[flashes.Length];
				glowMaterialPool = new Material[flashes.Length];
				for (var i = 0; i < flashes.Length; i++) {
					// Each entry is an independent copy, so setting its tint does not change the
					// prefab's material or the other lights.
					flashMaterialPool[i]
						= Object.Instantiate(flashes[i].GetComponentInChildren<SpriteRenderer>(true).sharedMaterial);
					glowMaterialPool[i]
					= Object.Instantiate(glows[i].GetComponentInChildren<SpriteRenderer>(true).sharedMaterial);
				}
			}

			for (var i = 0; i < flashes.Length; i++) {
				// One material per light: the identity mapping, used until the first
				// UpdateFlashColorMap groups lights by colour.
				flashMaterialMap[i] = i;
				flashes[i].GetComponentInChildren<SpriteRenderer>(true).sharedMaterial = flashMaterialPool[i];
				glows[i].GetComponentInChildren<SpriteRenderer>(true).sharedMaterial = glowMaterialPool[i];
			}
		}

		private void StopGlow() {
			for (var i = 0; i < flashes.Length; i++) {
				// Only the glows get the off trigger; the flashes are left to their own animation.
				glows[i].SetTrigger(TriggerNameOff);
			}
		}

		/// <summary>
		/// Moves flash, glow and beam renderers onto layers: mirrored mode puts the first half on
		/// LiveMirroringEffect and the rest of the flashes and glows on UI, and otherwise
		/// everything goes on Default.
		/// </summary>
		private void SetMirrorState(bool mirror) {
			for (int index = 0; index < flashes.Length; index++) {
				var g = glows[index];
				var rendererers = g.gameObject.GetComponentsInChildren<Renderer>(true);
				//ミラー演出を左右で切り替える
				//※前半の光源と後半の光源でレイヤーを分けている。
				for (var i = 0; i < rendererers.Length; i++) {
					if (mirror) {
						// Integer division; for example, with 5 lights, indices 0 and 1 count as
						// the first half.
						if (index < flashes.Length / 2) {
							rendererers[i].gameObject.layer =
										LayerMask.NameToLayer("LiveMirroringEffect");
						} else {
							rendererers[i].gameObject.layer =
										LayerMask.NameToLayer("UI");
						}
					} else {
						rendererers[i].gameObject.layer =
										LayerMask.NameToLayer("Default");
					}
				}

				//flash演出も
				var flashRenderers = flashes[index].gameObject.GetComponentsInChildren<Renderer>(true);
				for (var i = 0; i < flashRenderers.Length; i++) {
					if (mirror) {
						if (index < flashes.Length / 2) {
							flashRenderers[i].gameObject.layer =
								LayerMask.NameToLayer("LiveMirroringEffect");
						} else {
							flashRenderers[i].gameObject.layer =
								LayerMask.NameToLayer("UI");
						}
					} else {
						flashRenderers[i].gameObject.layer =
								LayerMask.NameToLayer("Default");
					}
				}

				//スポットライトのレイヤーをミラー演出用に上書きしていた場合は元に戻す。
				var allRendererers = beams[index].gameObject.GetComponentsInChildren<Renderer>(true);
				for (var i = 0; i < allRendererers.Length; i++) {
					if (mirror) {
						// In mirrored mode every beam renderer moves to the mirroring layer, but
						// only the first half stays enabled.
						allRendererers[i].enabled = index < flashes.Length / 2;
						allRendererers[i].gameObject.layer =
										LayerMask.NameToLayer("LiveMirroringEffect");
					} else {
						allRendererers[i].gameObject.layer =
										LayerMask.NameToLayer("Default");
					}
				}
			}
		}
	}
}
