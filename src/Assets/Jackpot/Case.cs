using System;
using System.Collections.Generic;

namespace Jackpot
{
    /// <summary>
    ///     値と引数の組を条件で振り分けます。<see cref="CaseAction.When{T1,T2}(Func{T1,T2,bool},Action{T1,T2})"/> から組み立てます。
    /// </summary>
    public class Case<T1, T2>
    {
        public interface IMatcher
        {
            /// <summary>最初に条件を満たした処理を一つ実行します。満たすものがなければ Default を実行します。</summary>
            void Match(T1 value, T2 arg);
        }

        public class Builder : IMatcher
        {
            private readonly List<KeyValuePair<Func<T1, T2, bool>, Action<T1, T2>>> cases = new List<KeyValuePair<Func<T1, T2, bool>, Action<T1, T2>>>();
            private Action<T1, T2> defaultAction;

            public Builder When(Func<T1, T2, bool> condition, Action<T1, T2> action)
            {
                cases.Add(new KeyValuePair<Func<T1, T2, bool>, Action<T1, T2>>(condition, action));
                return this;
            }

            public Builder When(Func<T1, T2, bool> condition, Action action)
            {
                return When(condition, (value, arg) => action());
            }

            public IMatcher Default(Action<T1, T2> action)
            {
                defaultAction = action;
                return this;
            }

            public void Match(T1 value, T2 arg)
            {
                foreach (var c in cases)
                {
                    if (c.Key(value, arg))
                    {
                        c.Value(value, arg);
                        return;
                    }
                }
                if (defaultAction != null)
                {
                    defaultAction(value, arg);
                }
            }
        }
    }
}
