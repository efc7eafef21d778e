using System;
using System.Collections.Generic;

namespace Jackpot
{
    /// <summary>
    ///     値が変わると登録したハンドラに通知する入れ物です。
    /// </summary>
    public class BindableObject<T>
    {
        private T value;
        private Func<T, T, bool> changesPolicy = (x, y) => !EqualityComparer<T>.Default.Equals(x, y);
        private EventHandler<PropertyChangedEventArgs<T>> changed;

        public BindableObject()
        {
        }

        public BindableObject(T value)
        {
            this.value = value;
        }

        public T Value
        {
            get
            {
                return this.value;
            }
            set
            {
                var old = this.value;
                this.value = value;
                if (this.changesPolicy(old, value) && this.changed != null)
                {
                    this.changed(this, new PropertyChangedEventArgs<T>(old, value));
                }
            }
        }

        /// <summary>
        ///     値が変わったとみなす条件 (古い値, 新しい値) を設定します。
        /// </summary>
        public void SetChangesPolicy(Func<T, T, bool> policy)
        {
            this.changesPolicy = policy;
        }

        public void Bind(EventHandler<PropertyChangedEventArgs<T>> handler)
        {
            this.changed += handler;
        }
    }
}
