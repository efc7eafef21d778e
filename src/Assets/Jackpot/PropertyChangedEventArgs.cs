using System;

namespace Jackpot
{
    /// <summary>
    ///     <see cref="BindableObject{T}"/> の値が変わったときのイベント引数
    /// </summary>
    public class PropertyChangedEventArgs<T> : EventArgs
    {
        public PropertyChangedEventArgs(T oldValue, T newValue)
        {
            this.OldValue = oldValue;
            this.NewValue = newValue;
        }

        public T OldValue { get; private set; }

        public T NewValue { get; private set; }
    }
}
