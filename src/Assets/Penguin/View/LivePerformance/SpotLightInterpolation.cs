/*
 * Blends each emitter's color and rotation from one ISpotLightAnimation to another over 500 ms.
 * Run stores both animations and resets the clock. Each Update while running lerps every emitter,
 * then advances the clock, and finishes once the clock passes TimeLength. Until the first Run, the
 * getters return white and identity.
 */
using UnityEngine;

namespace Penguin.View.LivePerformance {

	/// <summary>
	/// スポットライトアニメーション間の遷移を補完する。
	/// </summary>
	public class SpotLightInterpolation {
		/// <summary>
		/// Holds the blended output for one emitter, which GetColor and GetRotation read back.
		/// </summary>
		public struct InterpolationSpotLightEmitter {
			public Color Color;
			public Quaternion Rotation;
		}

		// アニメーションを変更した際のトランジション時間
		private const int TimeLength = 500;

		private int passedTimeCount;
		private bool active;
		private int emitterCount;
		private ISpotLightAnimation prev;
		private ISpotLightAnimation next;
		private InterpolationSpotLightEmitter[] emitters;
		private float pauseTimeScale;

		public SpotLightInterpolation(int emitterCount) {
			this.emitterCount = emitterCount;
			emitters = new InterpolationSpotLightEmitter[emitterCount];
			for (var i = 0; i < emitterCount; i++) {
				emitters[i].Color = Color.white;
				emitters[i].Rotation = Quaternion.identity;
			}
			pauseTimeScale = 1f;
		}

		public void Update() {
			if (!active) {
				return;
			}
			UpdateColorAndRotation();
			UpdatePassedTime();
		}

		/// <summary>
		/// 指定したアニメーション間のトランジション動作を行う。
		/// </summary>
		/// <param name="prev">トランジション前のアニメーション。</param>
		/// <param name="next">トランジション後のアニメーション。</param>
		public void Run(ISpotLightAnimation prev, ISpotLightAnimation next) {
			passedTimeCount = 0;
			active = true;
			this.prev = prev;
			this.next = next;
		}

		/// <summary>
		/// トランジションを一時停止する。
		/// </summary>
		public void Pause() {
			pauseTimeScale = 0f;
		}

		/// <summary>
		/// 一時停止しているトランジションを再開する。
		/// </summary>
		public void Resume() {
			pauseTimeScale = 1f;
		}

		/// <summary>
		/// トランジション動作中かどうかを取得する。
		/// </summary>
		/// <returns>トランジション中かどうか。</returns>
		public bool IsRunning() {
			return active;
		}

		public Color GetColor(int emitterIndex) {
			return emitters[emitterIndex].Color;
		}

		public Quaternion GetRotation(int emitterIndex) {
			return emitters[emitterIndex].Rotation;
		}

		private void OnFinished() {
			active = false;
			// This is a reference comparison. When the same animation is on both sides it keeps
			// playing; otherwise the outgoing one is stopped once the blend is done.
			if (prev != next) {
				prev.Stop();
			}
		}

		private void UpdateColorAndRotation() {
			// For example, 250 ms of 500 gives r = 0.5, the midpoint. The clamp keeps r within 0
			// to 1.
			float r = (float)passedTimeCount / (float)TimeLength;
			r = Mathf.Clamp01(r);
			// Both animations must answer for every index from 0 to emitterCount - 1.
			for (var i = 0; i < emitterCount; i++) {
				var prevColor = prev.GetSpotColor(i);
				var nextColor = next.GetSpotColor(i);
				emitters[i].Color = Color.Lerp(prevColor, nextColor, r);
				var prevRotation = prev.GetSpotRotation(i);
				var nextRotation = next.GetSpotRotation(i);
				emitters[i].Rotation = Quaternion.Slerp(prevRotation, nextRotation, r);
			}
		}

		private void UpdatePassedTime() {
			passedTimeCount += (int)(Time.deltaTime * 1000 * pauseTimeScale);
			// The check follows the blend step, so the frame that crosses TimeLength uses the r
			// from before the clock advanced.
			if (passedTimeCount > TimeLength) {
				OnFinished();
			}
		}
	}
}
