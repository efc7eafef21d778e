using System;
using System.Collections.Generic;

namespace Jackpot
{
    /// <summary>
    ///     登録したハンドラへイベントを配ります。
    /// </summary>
    public class EventDispatcher<T> where T : EventArgs
    {
        private readonly List<KeyValuePair<EventHandler<T>, bool>> handlers = new List<KeyValuePair<EventHandler<T>, bool>>();

        /// <summary>
        ///     ハンドラを登録します。once が true なら1回だけ呼ばれます。
        /// </summary>
        public void AddHandler(EventHandler<T> handler, bool once = false)
        {
            this.handlers.Add(new KeyValuePair<EventHandler<T>, bool>(handler, once));
        }

        public void Dispatch(T args)
        {
            var current = this.handlers.ToArray();
            this.handlers.RemoveAll(pair => pair.Value);
            foreach (var pair in current)
            {
                pair.Key(this, args);
            }
        }
    }
}
