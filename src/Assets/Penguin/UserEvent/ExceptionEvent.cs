/*
 * Records one logged exception with its message, stack trace, wall-clock time and frame number, as
 * built by Logger from Unity's log callback.
 */
using System;

namespace Penguin.UserEvent
{
    public sealed class ExceptionEvent : Event
    {
        /// <summary>
        /// ロガーでよばれる
        /// </summary>
        /// <param name="message">メッセージ</param>
        /// <param name="stackTrace">スタックトレース</param>
        /// <param name="dateTime">時刻</param>
        /// <param name="frameCount">フレームカウント</param>
        public ExceptionEvent(string message, string stackTrace, DateTime dateTime, int frameCount)
        {
            Type = EventType.Exception;
            DateTime = dateTime;
            FrameCount = frameCount;
            Message = message;
            StackTrace = stackTrace;
        }

        public string Message { get; private set; }
        public string StackTrace { get; private set; }

        /// <summary>
        /// The stack trace is kept on the object but left out of this string, so GetLogString
        /// output shows only the message.
        /// </summary>
        public override string ToString()
        {
            return $"[ExceptionEvent: Message={Message}, DateTime={DateTime}, FrameCount={FrameCount}]";
        }
    }
}
