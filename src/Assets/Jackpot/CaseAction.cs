using System;

namespace Jackpot
{
    /// <summary>
    ///     <see cref="Case{T1,T2}"/> の組み立ての入口です。
    /// </summary>
    public static class CaseAction
    {
        public static Case<T1, T2>.Builder When<T1, T2>(Func<T1, T2, bool> condition, Action<T1, T2> action)
        {
            return new Case<T1, T2>.Builder().When(condition, action);
        }

        public static Case<T1, T2>.Builder When<T1, T2>(Func<T1, T2, bool> condition, Action action)
        {
            return new Case<T1, T2>.Builder().When(condition, action);
        }
    }
}
