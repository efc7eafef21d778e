using System;
using System.Collections;
using System.Collections.Generic;

namespace Jackpot
{
    /// <summary>
    ///     要素の追加・削除を登録したハンドラに通知するリストです。
    /// </summary>
    public class BindableList<T> : IEnumerable<T>
    {
        private readonly List<T> items = new List<T>();
        private EventHandler<ListChangedEventArgs<T>> changed;

        public int Count
        {
            get { return this.items.Count; }
        }

        public T this[int index]
        {
            get { return this.items[index]; }
        }

        public void Add(T item)
        {
            this.items.Add(item);
            this.Notify(ListChangedEventKind.Add, new[] { this.items.Count - 1 });
        }

        public void AddRange(IEnumerable<T> collection)
        {
            var start = this.items.Count;
            this.items.AddRange(collection);
            var indexes = new int[this.items.Count - start];
            for (var i = 0; i < indexes.Length; i++)
            {
                indexes[i] = start + i;
            }
            if (indexes.Length > 0)
            {
                this.Notify(ListChangedEventKind.Add, indexes);
            }
        }

        public void Clear()
        {
            var indexes = new int[this.items.Count];
            for (var i = 0; i < indexes.Length; i++)
            {
                indexes[i] = i;
            }
            this.items.Clear();
            if (indexes.Length > 0)
            {
                this.Notify(ListChangedEventKind.Remove, indexes);
            }
        }

        public T[] ToArray()
        {
            return this.items.ToArray();
        }

        public void Bind(EventHandler<ListChangedEventArgs<T>> handler)
        {
            this.changed += handler;
        }

        public void UnBindAll()
        {
            this.changed = null;
        }

        public IEnumerator<T> GetEnumerator()
        {
            return this.items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        private void Notify(ListChangedEventKind kind, int[] indexes)
        {
            if (this.changed != null)
            {
                this.changed(this, new ListChangedEventArgs<T>(kind, indexes));
            }
        }
    }
}
