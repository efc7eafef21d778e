using System;

namespace Jackpot
{
    /// <summary>
    ///     <see cref="BindableList{T}"/> が変わったときのイベント引数
    /// </summary>
    public class ListChangedEventArgs<T> : EventArgs
    {
        public ListChangedEventArgs(ListChangedEventKind kind, int[] indexes)
        {
            this.Kind = kind;
            this.Indexes = indexes;
        }

        public ListChangedEventKind Kind { get; private set; }

        /// <summary>変更された要素の位置</summary>
        public int[] Indexes { get; private set; }

        /// <summary>変更された最初の要素の位置</summary>
        public int Index
        {
            get { return this.Indexes.Length > 0 ? this.Indexes[0] : -1; }
        }
    }
}
