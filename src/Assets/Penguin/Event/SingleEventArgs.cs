/*
 * EventArgs carrying one value of any type; Value stays settable, so a handler may replace it
 * after construction.
 */
using System;

namespace Penguin.Event
{
    /// <summary>
    /// 値を1つ持つイベントに使用する引数
    /// </summary>
    public class SingleEventArgs<TValue> : EventArgs
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SingleEventArgs( TValue value )
        {
            Value = value;
        }

        public TValue Value { get; set; }
    }
}
