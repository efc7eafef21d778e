/*
 * Wraps a callback-style task as an ICompleter that a runner can start and wait on. RunTask passes
 * the task a private Complete delegate. The first call to that delegate marks the completer done,
 * storing the result in the generic version, and invokes OnCompleted; any later calls are ignored.
 */
using UnityEngine;

namespace Penguin.AsyncRunner
{
    /// <summary>
    ///     1つの非同期処理を表すクラスです。
    /// </summary>
    public sealed class Completer<TResult> : ICompleter
    {
        private readonly System.Action<System.Action<TResult>> task;

        /// <summary>
        ///     引数に渡したタスクを実行可能な <see cref="ICompleter"/> を作成します。
        /// </summary>
        /// <param name="task">実行するタスク</param>
        public Completer(System.Action<System.Action<TResult>> task)
        {
            this.task = task;
        }

        #region ICompleter

        public bool IsCompleted { get; private set; }
        public System.Action OnCompleted { get; set; }

        public TResult Result { get; private set; }

        public void RunTask()
        {
            // If the task calls the delegate synchronously, IsCompleted is already true when
            // RunTask returns, before any OnCompleted handler has been assigned.
            this.task(Complete);
        }

        private void Complete(TResult result)
        {
            // This guard makes completion one-shot, so a task that reports twice neither changes
            // Result nor fires OnCompleted again.
            if (this.IsCompleted)
            {
                return;
            }

            this.Result = result;
            this.IsCompleted = true;

            if (this.OnCompleted != null)
            {
                this.OnCompleted();
            }
        }

        #endregion
    }

    public sealed class Completer : ICompleter
    {
        private readonly System.Action<System.Action> task;

        /// <summary>
        ///     引数に渡した処理を実行する <see cref="ICompleter"/>を作成します。
        /// </summary>
        public Completer(System.Action<System.Action> task)
        {
            this.task = task;
        }

        #region ICompleter

        public bool IsCompleted { get; private set; }
        public System.Action OnCompleted { get; set; }

        public void RunTask()
        {
            // Same contract as the generic version, but without a result value.
            this.task(Complete);
        }

        void Complete()
        {
            if (this.IsCompleted)
            {
                return;
            }

            this.IsCompleted = true;

            if (this.OnCompleted != null)
            {
                this.OnCompleted();
            }
        }

        #endregion
    }
}
