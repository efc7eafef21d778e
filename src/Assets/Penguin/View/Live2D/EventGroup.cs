/*
 * Builds a timed list of voice, motion and blink-control events from a VoiceMotion and wraps it,
 * with its end time, in an EventGroup. The factory loads each distinct motion clip path
 * asynchronously. Inside the load callback it walks the patterns in order and computes each
 * motion's start time. Each later pattern discards motion events scheduled at or after its own
 * start, and face changes are bracketed with blink disable and re-enable events. The end time
 * comes from the last body motion, and the finished group is delivered through the callback rather
 * than the returned operation.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Penguin.DM;
using Penguin.DM.Dbapi;
using Penguin.Loader;

namespace Penguin.View.Live2D
{
    /// <summary>
    /// イベントのリスト(再生時間情報を含む)
    /// </summary>
    public class EventGroup
    {
        public EventGroup( float endTime, bool isEndless, IList<IEvent> events, int loadFrameCount )
        {
            this.EndTime = endTime;
            this.IsEndless = isEndless;
            this.Events = events;
            this.LoadFrameCount = loadFrameCount;
        }

        /// <summary>
        /// このイベントグループの再生終了時間
        /// isEndlessがtrueの時は入ってる値は無意味
        /// </summary>
        public float EndTime { get; private set; }
        /// <summary>
        /// このイベントグループの終了を判定しない場合はtrue
        /// </summary>
        public bool IsEndless { get; private set; }
        /// <summary>
        /// イベントのリスト
        /// </summary>
        public IList<IEvent> Events { get; private set; }

        /// <summary>
        /// イベントグループをロードしたフレーム数
        /// </summary>
        public int LoadFrameCount { get;  private set; }
    }

    #region EventGroupFactory

    public static class EventGroupFactory
    {
        /// <summary>
        /// voiceMotionからEventGroupを生成する
        /// </summary>
        public static IAsyncOperation CreateFromVoiceMotionAsync( VoiceMotion voiceMotion, Action<EventGroup> callback )
        {
            // Captured before loading starts, so LoadFrameCount is the frame of the request, not
            // the frame when the clips arrive.
            var createFrame = Time.frameCount;
            var events = new List<IEvent>();
            // A voice event is added only when the VoiceMotion has a non-empty path.
            if( string.IsNullOrEmpty( voiceMotion.Path ) == false ) {
                events.Add( new VoiceEvent( voiceMotion ) );
            }

            var previousMotionEvent = new Dictionary<MotionType, MotionEvent>();
            BlinkControlEvent previousBlinkRecovery = null;
            // Each clip path is loaded once, even when several motions share it.
            var clipPaths = voiceMotion.VoiceMotionPatterns
                    .SelectMany( x => x.MotionPattern.Motions.Select( y => y.Path ) )
                    .Distinct()
                    .ToArray();
            var async = AssetLoader.LoadAllAsync<MotionClip>(
                    clipPaths,
                    ( clips ) => {
                        var clipDictionary = new Dictionary<string, MotionClip>();
                        for( var i = 0; i < clipPaths.Length; ++i ) {
                            // Pairs loaded clips with their paths by index.
                            clipDictionary[ clipPaths[ i ] ] = clips[ i ];
                        }
                        // Motion events at or after this pattern's time are removed before it adds
                        // its own, so a later pattern replaces the tail of earlier ones;
                        // blink-control events are kept.
                        foreach( var pattern in voiceMotion.VoiceMotionPatterns ) {
                            // 既に登録されたモーションイベントを削除
                            events.RemoveAll( x => x is MotionEvent && x.Time >= pattern.Time );

                            foreach( var motion in pattern.MotionPattern.Motions ) {
                                var path = motion.Path;
                                var clip = clipDictionary[ path ];
                                // A fit-previous motion instead chains to the same type's last
                                // motion: a previous start of 1.0 with a 2.0-second clip gives
                                // 3.0.
                                var motionStartTime = pattern.Time + motion.Time;
                                // 連続再生するモーションであれば、前部位のモーション終了時刻から再生開始する
                                if( motion.IsFitPrevious && previousMotionEvent.ContainsKey( motion.Type ) ) {
                                    motionStartTime = previousMotionEvent[ motion.Type ].Time + previousMotionEvent[ motion.Type ].Clip.StopTime;
                                }
                                if( motion.Type == MotionType.Face ) {
                                    // When a face motion follows another, blinking is disabled
                                    // from 0.5 seconds before the change but no earlier than the
                                    // previous face start: a previous face at 1.0 and a new one at
                                    // 3.0 give 2.5, while a previous face at 2.8 gives 2.8.
                                    if( previousMotionEvent.ContainsKey( motion.Type ) ) {
                                        // 前の表情まばたき禁止
                                        var disableBlink = new BlinkControlEvent(
                                            Mathf.Max( motionStartTime - EventGroupFactory.BlinkDisableInterval, previousMotionEvent[ motion.Type ].Time ),
                                            false
                                        );
                                        // A pending re-enable at or after that time is removed, so
                                        // it cannot turn blinking back on inside the new window.
                                        if( previousBlinkRecovery != null && previousBlinkRecovery.Time >= disableBlink.Time ) {
                                            events.Remove( previousBlinkRecovery );
                                        }
                                        events.Add( disableBlink );
                                    } else {
                                        events.Add( new BlinkControlEvent( motionStartTime, false ) );
                                    }
                                    // An ordinary face motion re-enables blinking 0.5 seconds
                                    // after it starts; a blink-disabled motion schedules no
                                    // re-enable, so blinking stays off until a later face motion
                                    // adds one.
                                    if( Penguin.DM.Live2DDM.IsBlinkDisabledMotion( motion ) == false ) {
                                        // このモーションのまばたき禁止
                                        var recoveryBlink = new BlinkControlEvent( motionStartTime + EventGroupFactory.BlinkDisableInterval, true );
                                        events.Add( recoveryBlink );
                                        previousBlinkRecovery = recoveryBlink;
                                    } else {
                                        // 切り替え保では必ず元に戻したいのでnull
                                        previousBlinkRecovery = null;
                                    }
                                }
                                var motionEvent = new MotionEvent( motionStartTime, clip, motion );
                                // Keeps the latest event for each type, which is used for
                                // chaining, blink windows and the end time.
                                previousMotionEvent[ motion.Type ] = motionEvent;
                                events.Add( motionEvent );
                            }
                        }

                        var endTime = 0f;
                        var isEndless = true;
                        // With no body motion the group is endless with EndTime 0; a looping last
                        // body motion is endless too, and a one-shot one ends at its start plus
                        // its StopTime.
                        if( previousMotionEvent.ContainsKey( MotionType.Body ) ) {
                            isEndless = previousMotionEvent[ MotionType.Body ].Motion.IsLoop;
                            endTime = previousMotionEvent[ MotionType.Body ].Time;
                            if( isEndless == false ) {
                                endTime += previousMotionEvent[ MotionType.Body ].Clip.StopTime;
                            }
                        }

                        callback.NullSafeInvoke( new EventGroup( endTime, isEndless, events, createFrame ) );
                    },
                    null
            );

            // The returned operation tracks only the loading; the EventGroup arrives only through
            // the callback.
            return async;
        }

        /// <summary>
        /// 顔モーション変更后、目が閉じていることを避ける為に、まばたきを禁止する間隔
        /// </summary>
        static readonly float BlinkDisableInterval = 0.5f;
    }

    #endregion // EventGroupFactory
}
