/*
 * Animates a row of spotlights procedurally. Each emitter swings toward a random target angle
 * within a range around its base angle, picks a new target on arrival, and fades its color in
 * after Play. The effect owns the emitters, forwards Play, Pause, Resume and Update to them, and
 * turns their angles into rotations about the z axis. With perfect mirroring, each emitter in the
 * second half reads its angle and color from its counterpart in the first half and flips the
 * angle. The middle emitter of an odd-sized row then reports no light. Update must run once per
 * frame for angles, fades and elapsed time to advance.
 */
using UnityEngine;

namespace Penguin.View.LivePerformance
{

    public class RandomizedSpotLightEffect : ISpotLightAnimation
    {
        private RandomizedSpotLightEmitter[] emitters;

        /// <summary>
        /// When true, every returned angle is negated just before it becomes a rotation, which
        /// reverses the turning direction.
        /// </summary>
        private bool increaseClockwise;

        private bool isPlaying;

        /// <summary>
        /// Taken from the last Play parameter; decides whether the second half of the row copies
        /// the first half.
        /// </summary>
        private bool perfectMirror;

        public RandomizedSpotLightEffect(int emitterCount, float zeroAngle, bool increaseClockwise)
        {
            emitters = new RandomizedSpotLightEmitter[emitterCount];
            for (int i = 0; i < emitterCount; i++)
            {
                // The upper half of the row mirrors. With 5 emitters, 5 >> 1 is 2, so indices 2, 3
                // and 4 mirror; with 4 emitters, indices 2 and 3 mirror.
                bool mirroring = i >= (emitterCount >> 1);
                var emitter = new RandomizedSpotLightEmitter(mirroring, zeroAngle);
                emitters[i] = emitter;
            }
            this.increaseClockwise = increaseClockwise;
        }

        public void Update()
        {
            if (!isPlaying)
            {
                return;
            }
            for (int i = 0; i < emitters.Length; i++)
            {
                var emitter = emitters[i];

                // 光の色と角度を更新する
                emitter.Update();
            }

        }

        public void Play(SpotLightRandomParameter param)
        {
            for (int i = 0; i < emitters.Length; i++)
            {
                var emitter = emitters[i];
                // SeparateParameters is indexed per emitter, so it needs at least as many entries
                // as there are emitters.
                var object_separate = param.SeparateParameters[i];
                emitter.Play(param, object_separate);
            }
            isPlaying = true;
            perfectMirror = param.PerfectMirror;
        }
        public void Stop()
        {
            // Only the effect's flag is cleared; the emitters keep their own active state, but
            // Update and the getters stop reading them.
            isPlaying = false;
        }
        public void Pause()
        {
            for (int i = 0; i < emitters.Length; i++)
            {
                var emitter = emitters[i];
                emitter.Pause();
            }
        }
        public void Resume()
        {
            for (int i = 0; i < emitters.Length; i++)
            {
                var emitter = emitters[i];
                emitter.Resume();
            }
        }

        public bool IsPlaying(int emitterIndex)
        {
            int referenceIndex = emitterIndex;
            if (perfectMirror)
            {
                // 全く同じ色なのでEffectの色はどちらをとっても構わないため
                if (IsCenter(emitterIndex))
                {
                    return false;
                }
                else
                {
                    referenceIndex = GetMirroringReferenceIndex(emitterIndex);
                }
            }

            return emitters[referenceIndex].IsPlaying();
        }
        public int GetEmitterCount()
        {
            return emitters.Length;
        }
        public Quaternion GetSpotRotation(int emitterIndex)
        {
            if (!isPlaying)
            {
                return Quaternion.identity;
            }

            int referenceIndex = emitterIndex;
            if (perfectMirror)
            {
                // 自分はzが-1に向かって回転しているから、基本突き進むだけでいい。
                if (IsCenter(emitterIndex))
                {
                    return Quaternion.identity;
                }
                else
                {
                    referenceIndex = GetMirroringReferenceIndex(emitterIndex);
                }
            }

            var emitter = emitters[referenceIndex];
            float angle = emitter.GetRandomizedCurrentAngle();
            // Example: with perfect mirroring and 5 emitters, index 4 reads emitter 0. If that
            // angle is 30, it is mirrored to -30 here, then becomes 30 again when
            // increaseClockwise is set, before the rotation about z is built.
            if (referenceIndex != emitterIndex)
            {
                angle = emitter.MirrorAngle(angle);
            }
            if (increaseClockwise)
            {
                angle = -angle;
            }
            var q = Quaternion.AngleAxis(angle, Vector3.forward);
            return q;
        }

        /// <summary>
        /// Emitter単位で描画するスポットライトの色を取ってくる。
        /// </summary>
        /// <param name="emitterIndex"></param>
        /// <returns>スポットライトの色</returns>
        public Color GetSpotColor(int emitterIndex)
        {
            if (!isPlaying)
            {
                return EffectUtil.ClearWhite;
            }

            int referenceIndex = emitterIndex;
            if (perfectMirror)
            {
                // 全く同じ色なのでEffectの色はどちらをとっても構わないため
                if (IsCenter(emitterIndex))
                {
                    return EffectUtil.ClearWhite;
                }
                referenceIndex = GetMirroringReferenceIndex(emitterIndex);
            }

            var emitter = emitters[referenceIndex];
            return emitter.GetCurrentColor();
        }

        // 中心に一番近いemitter。
        private int GetMirroringReferenceIndex(int emitterIndex)
        {
            // Pairs each index with its counterpart from the other end and keeps the lower one.
            // With 5 emitters, index 4 maps to 0 and index 3 to 1, while indices 0 and 1 map to
            // themselves.
            int anotherSide = GetEmitterCount() - emitterIndex - 1;
            int referenceIndex = Mathf.Min(emitterIndex, anotherSide);
            return referenceIndex;
        }
        // 現段階では中心が一つも無い場合かありの場合のみに対応している。
        private bool IsCenter(int emitterIndex)
        {
            // Only an odd count has a center. With 5 emitters, only index 2 satisfies 2 * 2 + 1 ==
            // 5; with an even count, no index matches.
            return emitterIndex * 2 + 1 == GetEmitterCount();
        }
    }


    /// <summary>
    /// 以下の流れでアニメーション処理する
    /// アニメーション処理に必要そうな変数ありそうだったら初めに全特に使う
    /// アニメーションスタート
    /// ループ
    /// {
    /// アニメーション
    /// }
    /// 更新ループ終わったらアニメーション終了処理のメソッドが最後に実行される
    /// </summary>
    public class RandomizedSpotLightEmitter
    {
        ///<summary>
        ///目標角度と現在角度の差として、以下の定数との比較結果として用いる。
        ///差が0であるのが最も望ましいが、なかなかそうもいかないというため。
        ///処理負担低減のため。
        ///実際の演出時に変えても見分けが(ほとんど)つかないであろうという値。
        /// </summary>
        private const float CompareThreshold = 1.0f;

        ///<summary>
        ///easeOutExpoのt=0近似動作コードの係数。
        ///inspectorから弄れるようにしても意味ないだろう
        ///</summary>
        private const float ApproachCoefficient = 0.08f;

        /// <summary>
        /// Angles are in degrees and are wrapped into [0, 360) by Mathf.Repeat after every change.
        /// </summary>
        private float targetAngle;
        private float currentAngle;

        private bool mirror;

        private float zeroAngle;
        private float angleRange;
        private float angleOffset;

        /// <summary>
        /// lightColor keeps the color given to Play; currentColor is rebuilt from it on each Update
        /// with a faded alpha.
        /// </summary>
        private Color lightColor;
        private Color currentColor;

        /// <summary>
        /// 1フレーム内の角度変化量制限。
        /// </summary>
        private float angularSpeedLimit;

        private bool active;

        private int delay;
        /// <summary>
        /// Milliseconds elapsed since Play, advanced only by Update and compared against fadeTime.
        /// </summary>
        private int passedTimeCount;
        private int fadeTime;

        /// <summary>
        /// 1 normally and 0 while paused. It scales both the angle step and the elapsed time, so a
        /// paused emitter neither turns nor advances its fade.
        /// </summary>
        private float pauseTimeScale;

        public RandomizedSpotLightEmitter(bool mirror, float zeroAngle)
        {
            this.mirror = mirror;
            this.zeroAngle = zeroAngle;
            pauseTimeScale = 1f;
        }

        public void Play(SpotLightRandomParameter param, SeparateSpotLightRandomParameter separateParam)
        {
            this.angleOffset = separateParam.AngleOffset;
            this.angleRange = param.Angle;
            this.angularSpeedLimit = param.Speed;
            this.currentColor = this.lightColor = separateParam.Color;
            // The stored color starts fully transparent, so the fade begins from zero.
            this.currentColor.a = 0f;
            this.fadeTime = param.FadeInTimeInMsec();
            this.RandomizeTargetAngle();
            // Because the emitter starts exactly on its target, the first Update finds the angles
            // equal and picks a new target at once.
            currentAngle = targetAngle;

            // An emitter whose separate parameter is off stays inactive, and its Update returns
            // immediately.
            active = separateParam.On;

            passedTimeCount = 0;
        }

        public void Stop()
        {
            active = false;
        }
        public void Pause()
        {
            pauseTimeScale = 0f;
        }
        public void Resume()
        {
            pauseTimeScale = 1f;
        }

        public bool IsPlaying()
        {
            return active;
        }

        public void Update()
        {
            if (!IsPlaying())
            {
                return;
            }

            // A new target is chosen once the plain difference of the stored angles drops below 1
            // degree.
            if (NearEnough(currentAngle, targetAngle))
            {
                RandomizeTargetAngle();
            }

            UpdateCurrentAngle();

            UpdateCurrentColor();

            UpdatePassedTime();
        }




        private void UpdateCurrentColor()
        {
            this.currentColor = this.lightColor;
            if (!IsPlaying())
            {
                this.currentColor.a = 0;
                return;
            }
            if (fadeTime > 0 && passedTimeCount < fadeTime)
            {
                // Example: with fadeTime 500 and 250 ms passed, the alpha is halved. Once 500 ms
                // have passed, or when fadeTime is 0, the alpha stays as in lightColor.
                float progressRaw = (float)passedTimeCount / (float)fadeTime;
                float progressMinmax = Mathf.Clamp01(progressRaw);
                this.currentColor.a *= progressMinmax;
            }
        }
        public float GetRandomizedCurrentAngle()
        {
            float angle = currentAngle;
            if (mirror)
            {
                angle = MirrorAngle(angle);
            }
            return angle;
        }
        public Color GetCurrentColor()
        {
            var color = currentColor;
            if (!IsPlaying())
            {
                color.a = 0f;
            }
            return currentColor;
        }



        /// <summary>
        /// Mirroring is a plain sign flip, so 30 becomes -30.
        /// </summary>
        public float MirrorAngle(float angle)
        {
            return -angle;
        }


        private bool NearEnough(float f0, float f1)
        {
            return Mathf.Abs(f0 - f1) < CompareThreshold;
        }



        private void RandomizeTargetAngle()
        {
            float b = zeroAngle + angleOffset;
            // Example: zeroAngle 90, offset 10 and range 40 give a random target between 80 and
            // 120; a result such as -10 would wrap to 350.
            float randomized = UnityEngine.Random.Range(b - angleRange * 0.5f, b + angleRange * 0.5f);
            targetAngle = Mathf.Repeat(randomized, 360.0f);
        }

        private void UpdateCurrentAngle()
        {
            // DeltaAngle gives the shortest signed difference, so moving from 350 to 10 is a step
            // of +20, not -340.
            float delta = Mathf.DeltaAngle(currentAngle, targetAngle);
            // Each call covers 8% of the remaining gap, slowing as it closes; a 20 degree gap
            // gives a step of 1.6.
            float proceedDelta = delta * ApproachCoefficient * pauseTimeScale;

            // param.Speed is divided over 60 calls. Speed 60 caps each call at 1 degree, cutting
            // the 1.6 step above down to 1.
            float speedLimit = angularSpeedLimit / 60.0f;
            proceedDelta = Mathf.Clamp(proceedDelta, -speedLimit, speedLimit);

            currentAngle = currentAngle + proceedDelta;
            currentAngle = Mathf.Repeat(currentAngle, 360f);
        }

        private void UpdatePassedTime()
        {
            // Example: at about 0.0167 s per frame, this adds 16.7 ms truncated to 16, so the
            // count runs slightly behind real time.
            passedTimeCount += (int)(Time.deltaTime * 1000 * pauseTimeScale);
        }
    }
}
