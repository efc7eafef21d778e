/*
 * Computes the angle and color of one spotlight that swings back and forth between two angle
 * limits and fades in when it starts. Play copies the shared and per-light parameters and works
 * out the swing period and the angle limits in advance. Each Update while lit recomputes the
 * angle, then the color, from the elapsed milliseconds, and only after that advances the clock.
 * Pause and Resume set a time scale of 0 or 1, so the clock stops while the angle and color are
 * still recomputed from the frozen time.
 */
using UnityEngine;

namespace Penguin.View.LivePerformance {
	/// <summary>
	/// 往復するスポットライトの i 番目の光源の色・放射角度を計算する。
	/// </summary>
	public class RoundTripSpotLightEmitter {
		private const float CompareThreshold = 1f;

		private const float ApproachCoefficient = 0.08f;

		// 現在値
		private float currentAngle;

		// スポットライト左右反転
		private bool mirror;

		// スポットライトの放射角度の基準
		private float zeroAngle;

		// 放射角度の範囲
		private float angleRange;

		// 放射角度の基準角度からのオフセット値
		private float angleOffset;

		// スポットライト放出時に指定する色
		private Color lightColor;

		// 現在値
		private Color currentColor;

		// 角速度
		private float angularSpeed;

		// スポットライトが点灯しているか
		private bool active;

		// スポットライトの点灯開始遅延
		private int delay;

		// 経過時間
		private int passedTimeCount;

		// フェードイン時間（交換時に0からフェードインさせる）
		private int fadeTime;

		// 往復時間
		private int roundTripTime;

		// 放射角度範囲下限
		private float lowerAngle;

		// 放射角度範囲上限
		private float upperAngle;

		// ポーズ状態で算出に使用する係数
		private float pauseTimeScale;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="mirror">角度を左右反転させる場合 true を指定する</param>
		/// <param name="zeroAngle">放射角度の基準</param>
		public RoundTripSpotLightEmitter(bool mirror, float zeroAngle) {
			this.mirror = mirror;
			this.zeroAngle = zeroAngle;
			pauseTimeScale = 1f;
		}

		/// <summary>
		/// パラメータ受け取りて往復パラメータ算出
		/// </summary>
		public void Play(SpotLightRoundTripParameter param, SeparateSpotLightRoundTripParameter separateParam) {
			angleOffset = separateParam.AngleOffset;
			angleRange = param.Angle;
			angularSpeed = param.Speed;
			currentColor = lightColor = separateParam.Color;
			// Alpha starts at 0, so GetCurrentColor returns an invisible light until the first
			// Update, which rebuilds the color from lightColor.
			currentColor.a = 0;
			fadeTime = param.FadeInTimeInMsec();

			if (angularSpeed == 0) {
				roundTripTime = 0;//roundTripTime は角速度が 0 だと 0 .
			} else {
				// Half the period is range divided by speed, in seconds. For example, a range of
				// 60 at a speed of 30 gives 2 s, which is 2000 ms, and doubled is 4000 ms for the
				// full trip there and back. The int cast truncates any fraction of a millisecond.
				roundTripTime = (int)((angleRange / angularSpeed) * 1000);
				roundTripTime *= 2;//往復
			}
			active = separateParam.On;
			passedTimeCount = 0;
			// The limits are centred on zeroAngle + angleOffset. For example, a zeroAngle of 90,
			// an offset of 10 and a range of 60 give limits of 70 and 130.
			lowerAngle = zeroAngle + angleOffset - (angleRange * 0.5f);
			upperAngle = zeroAngle + angleOffset + (angleRange * 0.5f);
		}

		/// <summary>
		/// 点灯状態フラグをOFFにする
		/// </summary>
		public void Stop() {
			active = false;
		}

		/// <summary>
		/// 一時停止[系]
		/// </summary>
		public void Pause() {
			pauseTimeScale = 0f;
		}

		/// <summary>
		/// 一時再開[系]
		/// </summary>
		public void Resume() {
			pauseTimeScale = 1f;
		}

		/// <summary>
		/// 再生中かどうかを返す
		/// </summary>
		public bool IsPlaying() {
			return active;
		}

		/// <summary>
		/// 生成したスポットライト情報を更新。
		/// </summary>
		public void Update() {
			// The angle and color are computed before the clock advances, so the first Update
			// after Play sees 0 ms.
			if (!IsPlaying()) return;
			UpdateCurrentAngle();
			UpdateCurrentColor();
			UpdatePassedTime();
		}

		/// <summary>
		/// 現在の角度を返す。
		/// </summary>
		/// <returns>現在の角度</returns>
		public float GetCurrentAngle() {
			float angle = currentAngle;
			if (mirror) {
				angle = MirrorAngle(angle);
			}
			return angle;
		}

		/// <summary>
		/// 現在の色を返す。
		/// </summary>
		/// <returns>現在の色</returns>
		public Color GetCurrentColor() {
			Color color = currentColor;
			// A stopped light keeps its last currentColor but is reported with alpha 0, so it
			// draws as invisible.
			if (!IsPlaying()) {
				color.a = 0;
			}
			return color;
		}

		public float MirrorAngle(float angle) {
			// This negates the angle around 0, not around zeroAngle.
			return -angle;
		}

		/// <summary>
		/// 現在の色を更新する。
		/// </summary>
		private void UpdateCurrentColor() {
			currentColor = lightColor;
			if (!IsPlaying()) {
				currentColor.a = 0;
				return;
			}
			// With a fadeTime of 500 ms and 250 ms passed, alpha is halved. From fadeTime onward,
			// or when fadeTime is 0, the full alpha of lightColor is used.
			if (fadeTime > 0 && passedTimeCount < fadeTime) {
				float ratio = (float)passedTimeCount / (float)fadeTime;
				ratio = Mathf.Clamp01(ratio); //0～1に収める
				currentColor.a *= ratio;
			}
		}

		private void UpdateCurrentAngle() {
			// A speed of 0 gives a period of 0, so the light stays fixed at the centre. This
			// return also avoids the modulo by zero below.
			if (roundTripTime == 0) {
				currentAngle = zeroAngle + angleOffset;
				return;
			}
			int _passedTimeCount = passedTimeCount % roundTripTime;
			float ratio = (float)_passedTimeCount / (float)roundTripTime;

			// This folds the ratio into a triangle wave: 0 maps to 0, 0.25 to 0.5, 0.5 to 1 and
			// 0.75 to 0.5. The angle therefore goes from lowerAngle to upperAngle and back once
			// per roundTripTime.
			ratio = 1f - (2f * Mathf.Abs(0.5f - ratio));

			// 往復
			float angle = Mathf.Lerp(lowerAngle, upperAngle, ratio);
			currentAngle = angle;
		}

		/// <summary>
		/// 消費時間更新
		/// </summary>
		private void UpdatePassedTime() {
			// deltaTime is converted from seconds to milliseconds and truncated. A pause scale of
			// 0 adds nothing.
			passedTimeCount += (int)(Time.deltaTime * 1000 * pauseTimeScale);
		}
	}
}
