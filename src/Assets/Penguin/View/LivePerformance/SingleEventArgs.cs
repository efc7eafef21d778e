/*
 * Event arguments that carry one value, such as the time passed in Engine's SeekEvent.
 */
using System;

namespace Penguin.View.LivePerformance
{
    public class SingleEventArgs<TValue> : EventArgs
    {
        public SingleEventArgs(TValue value)
        {
            Value = value;
        }

        public TValue Value { get; set; }
    }
}
