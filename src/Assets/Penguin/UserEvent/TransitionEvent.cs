/*
 * Records a scene change between two scene names with the wall-clock time and frame number.
 * Logger's one-argument overload fills in the source scene from the active scene.
 */
using System;

namespace Penguin.UserEvent
{
    public sealed class TransitionEvent : Event
    {
        /// <summary>
        /// ロガーでよばれる
        /// </summary>
        /// <param name="fromScene">遷移元のシーン</param>
        /// <param name="toScene">遷移先のシーン</param>
        /// <param name="dateTime">時刻</param>
        /// <param name="frameCount">フレームカウント</param>
        public TransitionEvent(string fromScene, string toScene, DateTime dateTime, int frameCount)
        {
            Type = EventType.Transition;
            DateTime = dateTime;
            FrameCount = frameCount;
            FromScene = fromScene;
            ToScene = toScene;
        }

        public string FromScene { get; private set; }
        public string ToScene { get; private set; }

        /// <summary>
        /// Both names appear as given, and a null name shows as an empty value in the interpolated
        /// string.
        /// </summary>
        public override string ToString()
        {
            return $"[TransitionEvent: FromScene={FromScene}, ToScene={ToScene}, DateTime={DateTime}, FrameCount={FrameCount}]";
        }
    }
}
