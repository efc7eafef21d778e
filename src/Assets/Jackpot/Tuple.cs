using System.Collections.Generic;

namespace Jackpot
{
    /// <summary>
    ///     2つの値の組。値が等しければ等しいとみなします (辞書のキーに使えます)。
    /// </summary>
    public class Tuple<T1, T2>
    {
        public Tuple(T1 item1, T2 item2)
        {
            this.Item1 = item1;
            this.Item2 = item2;
        }

        public T1 Item1 { get; private set; }

        public T2 Item2 { get; private set; }

        public override bool Equals(object obj)
        {
            var other = obj as Tuple<T1, T2>;
            return other != null
                && EqualityComparer<T1>.Default.Equals(this.Item1, other.Item1)
                && EqualityComparer<T2>.Default.Equals(this.Item2, other.Item2);
        }

        public override int GetHashCode()
        {
            return EqualityComparer<T1>.Default.GetHashCode(this.Item1) * 31 + EqualityComparer<T2>.Default.GetHashCode(this.Item2);
        }
    }
}
