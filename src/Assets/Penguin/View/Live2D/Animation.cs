/*
 * Drives an idol's Live2D motion playback each frame by wrapping a MotionController and supplying
 * its blend and apply callbacks. Callers run Setup with the model and voice, then feed
 * MotionEvents through Play, which puts each one on the layer numbered by its motion type.
 * OnUpdate counts down to automatic blinks, advances the controller and copies the move and scale
 * parameters into public properties. MotionBlendRule stacks layers 1 to 5 in ascending order and
 * then multiplies the result by the blink layer. ApplyValue writes each result to a model
 * parameter or part, or sends mouth opening to the Voice. Whether OnChangeInitializeMotion applies
 * default cheek and eye clips depends on which motion types Play has recorded since the last
 * MonitoringInitializeMotion call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
#pragma warning disable 0618
using Live2D.Cubism.Core;
#pragma warning restore 0618
using UnityEngine;
using Penguin.DM;
using Penguin.DM.Dbapi;
using Penguin.Cubism.Extends;

namespace Penguin.View.Live2D
{
    /// <summary>
    /// アイドルのアニメーション再生の更新処理
    /// </summary>
    public class Animation : MonoBehaviour
    {
        static readonly string BreathParameter = "Parameter/PARAM_BREATH";
        static readonly string ScaleParameter = "Parameter/PARAM_ALL_SCALE";
        static readonly string MoveParameter = "Parameter/PARAM_ALL_SCALE_B";
        static readonly string MouthParameter = "Parameter/PARAM_MOUTH_OPEN_Y";
        /// <summary>
        /// Blink clips play on the highest possible layer number, outside LayerProirity, so
        /// MotionBlendRule handles them apart from the ordinary layers.
        /// </summary>
        static readonly int BlinkLayer = Int32.MaxValue;
        /// <summary>
        /// Layer numbers blended by MotionBlendRule, lowest first; any other layer number except
        /// BlinkLayer adds nothing to the blended value.
        /// </summary>
        static readonly List<int> LayerProirity = new List<int>{ 1, 2, 3, 4, 5 };

        /// <summary>
        /// 移動値
        /// </summary>
        public float MoveValue { get; private set; }
        /// <summary>
        /// 拡大率
        /// </summary>
        public float ScaleValue { get; private set; }

        /// <summary>
        /// 初期化
        /// </summary>
        public void Setup( IdolModel idolModel, Voice voice )
        {
            this.idolModel = idolModel;
            this.voice = voice;
            // The first automatic blink fires after a random 2 to 6 seconds; OnUpdate draws a new
            // delay from the same range after each blink.
            this.blinkTime = UnityEngine.Random.Range( 2f, 6f );
        }

        /// <summary>
        /// motionEventの監視初期化
        /// </summary>
        public void MonitoringInitializeMotion()
        {
            // Forgets which motion types have played, so the next OnChangeInitializeMotion applies
            // the default cheek and eye clips unless Play records those types first.
            this.monitoringMotionType.Clear();
        }

        /// <summary>
        /// 立ち位置をデフォルトに戻す
        /// </summary>
        public void ResetStandingPosition()
        {
            // Models without this parameter are left untouched.
            if( this.idolModel.ParametersDict.ContainsKey( MoveParameter ) == true ) {
                this.idolModel.ParametersDict[ MoveParameter ].Value = this.idolModel.ParametersDict[ MoveParameter ].DefaultValue;
            }
        }

        /// <summary>
        /// サイズをデフォルトに戻す
        /// </summary>
        public void ResetScaling()
        {
            if( this.idolModel.ParametersDict.ContainsKey( ScaleParameter ) == true ) {
                this.idolModel.ParametersDict[ ScaleParameter ].Value = this.idolModel.ParametersDict[ ScaleParameter ].DefaultValue;
            }
        }

        /// <summary>
        /// 再生中のモーションを停止
        /// </summary>
        public void Reset()
        {
            // Only parameters are restored to their defaults here; part values keep whatever
            // ApplyValue last wrote.
            this.motionController.Reset();
            foreach( var idolParameter in this.idolModel.ParametersDict ) {
                this.idolModel.ParametersDict[ idolParameter.Key ].Value = this.idolModel.ParametersDict[ idolParameter.Key ].DefaultValue;
            }
        }

        /// <summary>
        /// ライブ中の表情状態を初期化（モーション再生前に実行）
        /// </summary>
        public void OnChangeInitializeMotion()
        {
            // 頬が再生されていない場合
            if( this.monitoringMotionType.Contains( MotionType.Cheek ) == false ) {
                // 頬の赤みが消える感じを出したいので他のモーションと再生バランスが異なる
                this.motionController.CrossFade( this.defaultCheekClip, ( int )MotionType.Cheek, 0.2f, 0 );
            }
            // 目が再生されていない場合
            if( this.monitoringMotionType.Contains( MotionType.Eye ) == false ) {
                // 虚無顔
                this.motionController.CrossFade( this.defaultEyeClip, ( int )MotionType.Eye, 0.2f, 0 );
            }
        }

        /// <summary>
        /// 特定のモーションを再生
        /// </summary>
        public void Play( MotionEvent motionEvent, float excuteTime )
        {
            // Recorded so OnChangeInitializeMotion skips its default clip for this type; the list
            // can hold duplicates, which Contains does not mind.
            this.monitoringMotionType.Add( motionEvent.Motion.Type );
            // The motion type's numeric value is used as its layer, so MotionBlendRule stacks
            // motion types by that number.
            var priority = ( int )motionEvent.Motion.Type;
            // Offsets into the clip by how late the event runs: an event timed at 2.0 and executed
            // at 2.3 starts its clip 0.3 seconds in.
            var startTime = excuteTime - motionEvent.Time;
            this.motionController.CrossFade( motionEvent.Clip, priority, motionEvent.FadeTime, startTime );
        }

        /// <summary>
        /// まばたきを停止・再開する
        /// </summary>
        public void SetBlinkEnabled( bool enabled )
        {
            this.blinkEnabled = enabled;
        }

        /// <summary>
        /// 毎フレーム更新処理
        /// </summary>
        public void OnUpdate()
        {
            // While blinking is disabled the countdown is frozen, so re-enabling resumes with the
            // remaining delay rather than a fresh one.
            if( this.blinkEnabled ) {
                // 自動まばたき
                this.blinkTime -= Time.deltaTime;
                if( this.blinkTime <= 0 ) {
                    this.motionController.Play( this.blinkClip, BlinkLayer, 0 );
                    this.blinkTime = UnityEngine.Random.Range( 2f, 6f );
                }
            }

            this.motionController.Update();

            // If the model lacks the parameter, MoveValue keeps its previous value, which is 0
            // until it is first set.
            if( this.idolModel.ParametersDict.ContainsKey( MoveParameter ) ) {
                this.MoveValue = this.idolModel.ParametersDict[ MoveParameter ].Value;
            }
            if( this.idolModel.ParametersDict.ContainsKey( ScaleParameter ) ) {
                this.ScaleValue = this.idolModel.ParametersDict[ ScaleParameter ].Value;
            }
        }

        void Awake()
        {
            this.motionController = new MotionController();
            // Both callbacks read idolModel and voice, so Setup must have run before the
            // controller invokes them.
            this.motionController.CustomMotionBlendRule = MotionBlendRule;
            this.motionController.ApplyValue = ApplyValue;
        }

        /// <summary>
        /// Combines every layer's clips for one parameter into a single value: each present layer
        /// in LayerProirity yields its own value from NoFadeValue, BreathClossFadeValue or the
        /// controller's crossfade, and BlendValue then mixes that onto the running total.
        /// </summary>
        float MotionBlendRule( string parameterName, Dictionary<int, List<MotionController.MotionClipInfo>> layerValues, float time )
        {
            var value = 0f;
            var layerCount = 0;
            foreach( var layer in Animation.LayerProirity ) {
                if( layerValues.ContainsKey( layer ) == false ) { continue; }
                var clossFadeValue = 0f;
                // Parts and per-idol no-fade parameters switch at once to the newest started clip
                // instead of fading.
                if( this.idolModel.PartsDict.ContainsKey( parameterName ) || NoFadeParameterDictionary.IsNoFade( this.idolModel.IdolId, parameterName ) ) {
                    // レイヤで上書き（フェードしない）
                    clossFadeValue = NoFadeValue( parameterName, layerValues[ layer ], time );
                } else if( layer == ( int )MotionType.Body && parameterName == BreathParameter ) {
                    // 呼吸は高速フェードで滑らかにしたい
                    clossFadeValue = BreathClossFadeValue( parameterName, layerValues[ layer ], time );
                } else {
                    // 下位のレイヤはデフォルト値からフェード
                    var defaultValue = layerCount == 0 && this.idolModel.ParametersDict.ContainsKey( parameterName )
                        ? this.idolModel.ParametersDict[ parameterName ].DefaultValue
                        : value;
                    // The lowest present layer fades from the model's default value, or from 0
                    // when the name is not a parameter; each higher layer fades from the total
                    // built up below it.
                    clossFadeValue = this.motionController.ClossFadeValue( parameterName, layerValues[ layer ], time, defaultValue );
                }
                value = BlendValue( value, clossFadeValue, parameterName, layerValues[ layer ], time );
                ++layerCount;
            }
            // 停止時の丸目と重ねる
            if( layerValues.ContainsKey( Animation.BlinkLayer ) ) {
                // When blink is the only layer, the value starts from the default, so the blink
                // scales the resting pose and not 0.
                if( layerValues.Count == 1 ) {
                    value = GetDefaultValue( parameterName );
                }
                // Blink is multiplicative: the blink clip's crossfaded value, faded from 0, scales
                // the stacked result, so 0.8 times 0.5 gives 0.4.
                value *= this.motionController.ClossFadeValue( parameterName, layerValues[ Animation.BlinkLayer ], time, 0f );
            }

            return value;
        }

        /// <summary>
        /// Starts from the layer's own value and, for each clip in order, moves by that clip's fade
        /// progress toward either the layer value or base plus layer value.
        /// </summary>
        float BlendValue( float baseValue, float layerValue, string parameterName, List<MotionController.MotionClipInfo> motionList, float elapsedTime )
        {
            // 下位レイヤーの値から上位レイヤーの値への遷移を計算する
            var blendValue = layerValue;
            var addValue = baseValue + layerValue;
            for( var i = 0; i < motionList.Count; ++i ) {
                var motion = motionList[ i ];
                // フェード時間を0~1で出す
                var fadeTime = motion.FadeEndTime - motion.StartTime;
                // Progress through the clip's fade window, clamped to 0..1; a window of zero or
                // less gives 0, which leaves blendValue unchanged for that clip.
                var fadeElapsedTime = Mathf.Clamp01( fadeTime > 0 ? ( elapsedTime - motion.StartTime ) / fadeTime : 0 );

                // Additive example: base 0.2 and layer 0.5 halfway through the fade give Lerp(0.5,
                // 0.7, 0.5) = 0.6, which reaches 0.7 when the fade ends.
                if( AdditiveMotionDictionary.IsAdditive( motion.Name, parameterName ) ) {
                    // 下位モーションと視線を重ねる
                    blendValue = Mathf.Lerp( blendValue, addValue, fadeElapsedTime );
                } else {
                    // モーション置換
                    blendValue = Mathf.Lerp( blendValue, layerValue, fadeElapsedTime );
                }
            }
            return blendValue;
        }

        /// <summary>
        /// 呼吸のフェード値
        /// </summary>
        float BreathClossFadeValue( string path, List<MotionController.MotionClipInfo> motionList, float elapsedTime )
        {
            var blendValue = 0f;
            for( var i = 0; i < motionList.Count; ++i ) {
                var motion = motionList[ i ];
                var currentBreathValue = motion.Clip.GetValue( path, elapsedTime - motion.StartTime );
                if( motion.Clip.IsLoop == false ) {
                    // ループしない場合
                    var alpha = Mathf.Clamp01( motion.Clip.StopTime > 0 ? ( elapsedTime - motion.StartTime ) / motion.Clip.StopTime : 0 );
                    // The first clip blends from the previous call's result, so switching to a
                    // one-shot breath does not jump: previous 0.3, clip value 1.0 and alpha 0.25
                    // give 0.475.
                    if( i == 0 ) {
                        // 先頭のモーションが呼吸モーションだった場合
                        // 前のモーションの呼吸値と重ねる
                        blendValue = Mathf.Lerp( this.lastLoopBreathValue, currentBreathValue, alpha );
                    } else {
                        blendValue = Mathf.Lerp( blendValue, currentBreathValue, alpha );
                    }
                } else {
                    // ループする場合
                    if( i == 0 ) {
                        // 先頭のモーションが呼吸モーションだった場合
                        blendValue = currentBreathValue;
                    } else {
                        var fadeTime = motion.FadeEndTime - motion.StartTime;
                        var fadeElapsedTime = Mathf.Clamp01( fadeTime > 0 ? ( elapsedTime - motion.StartTime ) / fadeTime : 0 );
                        // A looping clip that has not yet begun its fade leaves the lower clip's
                        // value in place.
                        if( fadeElapsedTime > 0 ) {
                            // 現在再生中の呼吸値と重ねる
                            blendValue = Mathf.Lerp( blendValue, currentBreathValue, fadeElapsedTime );
                        }
                    }
                }
            }
            // Stored after every call, looping or not, as the starting point for the next first
            // non-looping clip.
            this.lastLoopBreathValue = blendValue;
            return blendValue;
        }

        /// <summary>
        /// Returns the value of the last clip in the list whose start time has passed, with no
        /// fading, or 0 if none has started yet.
        /// </summary>
        float NoFadeValue( string parameterName, List<MotionController.MotionClipInfo> motionList, float elapsedTime )
        {
            var blendValue = 0f;
            for( var i = 0; i < motionList.Count; ++i ) {
                var motion = motionList[ i ];
                var updateValue = motion.Clip.GetValue( parameterName, elapsedTime - motion.StartTime );
                if( elapsedTime - motion.StartTime >= 0) {
                    blendValue = updateValue;
                }
            }
            return blendValue;
        }

        void ApplyValue( string name, float value )
        {
            // Mouth opening goes to the Voice instead of being written to the model.
            if( name == Animation.MouthParameter ) {
                // 口パク
                this.voice.ApplyAnimationValue( value );
            } else if( this.idolModel.ParametersDict.ContainsKey( name ) ) {
                this.idolModel.ParametersDict[ name ].Value = value;
            } else if( this.idolModel.PartsDict.ContainsKey( name ) ) {
                this.idolModel.PartsDict[ name ].Value = value;
            }
        }

        /// <summary>
        /// Returns the parameter default first, then the part default, and otherwise 0.
        /// </summary>
        float GetDefaultValue( string name )
        {
            if( this.idolModel.ParametersDict.ContainsKey( name ) ) {
                return this.idolModel.ParametersDict[ name ].DefaultValue;
            } else if( this.idolModel.PartsDict.ContainsKey( name ) ) {
                return this.idolModel.PartsDict[ name ].DefaultValue;
            }
            return 0f;
        }

        /// <summary>
        /// Clip played on BlinkLayer by the automatic blink timer in OnUpdate.
        /// </summary>
        [SerializeField]
        MotionClip blinkClip;
        // パラメータにモーションの再生履歴がなかった場合に使用するデフォルトの頬赤み
        [SerializeField]
        MotionClip defaultCheekClip;
        // パラメータにモーションの再生履歴がなかった場合に使用するデフォルトの目
        [SerializeField]
        MotionClip defaultEyeClip;

        MotionController motionController;
        float blinkTime;
        bool blinkEnabled;
        IdolModel idolModel;
        Voice voice;
        /// <summary>
        /// Motion types passed to Play since the last MonitoringInitializeMotion call.
        /// </summary>
        List<MotionType> monitoringMotionType = new List<MotionType>();
        /// <summary>
        /// Result of the previous BreathClossFadeValue call, carried across frames.
        /// </summary>
        float lastLoopBreathValue;
    }
}
