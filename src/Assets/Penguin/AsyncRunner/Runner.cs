/*
 * Drives an iterator of ICompleter steps one after another, starting each step and waiting for it
 * before advancing. Because Runner is itself an ICompleter, a nested Runner can be yielded as a
 * step of another.
 */
using System.Collections.Generic;

namespace Penguin.AsyncRunner
{
    /// <summary>
    ///     <see cref="ICompleter"/> を実行します。
    /// </summary>
    public class Runner : ICompleter
    {
        private readonly IEnumerator<ICompleter> it;

        public Runner(IEnumerator<ICompleter> it)
        {
            this.it = it;
        }

        #region ICompleter

        public bool IsCompleted { get; private set; }
        public System.Action OnCompleted { get; set; }

        /// <summary>
        ///     <see cref="ICompleter"/> を引数に渡して呼び出すと、
        ///     そのインスタンスの <see cref="ICompleter"/> を実行するようになります。
        /// </summary>
        public static void Run(IEnumerator<ICompleter> it)
        {
            var runner = new Runner(it);
            runner.RunTask();
        }

        public void RunTask()
        {
            this.Resume();
        }

        #endregion

        #region Private methods

        private void Resume()
        {
            // Steps that complete synchronously are handled inside this loop. Only a step still
            // pending gets OnCompleted set to Resume, and the loop exits until that callback
            // re-enters it.
            while (this.it.MoveNext())
            {
                var current = this.it.Current;
                if (current == null)
                {
                    continue;
                }

                current.RunTask();

                if (current.IsCompleted)
                {
                    // next
                    continue;
                }

                // When the pending step finishes, it calls Resume, which continues the iteration
                // from the next MoveNext.
                current.OnCompleted = this.Resume;

                return;
            }

            // Reached once the iterator is exhausted; then any parent waiting on this runner is
            // notified.
            this.IsCompleted = true;
            if (this.OnCompleted != null)
            {
                this.OnCompleted();
            }
        }

        #endregion
    }
}
