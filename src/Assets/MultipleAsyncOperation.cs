/*
 * Starts several AsyncAction subclasses at once and collects their typed results into one array
 * that is handed to a callback after the last one reports. Run binds each action to a shared
 * Operation and its index through SetFields, then calls its Run. Each action may report progress
 * with SetProgress while working and reports its value once with SetResult. Operation stores each
 * result at the action's index and counts down the remaining actions; at zero it fires the
 * callback, marks itself done and drops its arrays. Progress is averaged from the per-action
 * IProgress values, with finished slots pinned to a fixed value of 1.
 */
using System;
using Penguin;

/// <summary>
///     非同期処理を複数同時に実行し、
///     それらが全て終了したらコールバックさせます。
/// </summary>
public static class MultipleAsyncOperation<T>
{
    #region Public methods

    /// <summary>
    ///     非同期で行うアクションを実行します。
    /// </summary>
    /// <returns>
    ///     非同期操作の状態を確認できる <see cref="IAsyncOperation"/>.
    /// </returns>
    /// <param name='actions'>非同期で行う処理</param>
    /// <param name='onFinish'>
    ///     全てのアクションが終了したときに呼ばれます。
    ///     各アクションが返した値が格納されます。
    /// </param>
    public static IAsyncOperation Run(AsyncAction[] actions, Action<T[]> onFinish)
    {
        // Null input calls the callback with null and returns no operation object, so the return
        // value can be null.
        if (actions == null)
        {
            if (onFinish != null)
            {
                onFinish(null);
            }

            return null;
        }

        // An empty array finishes at once with an empty result array; again no operation object is
        // returned.
        if (actions.Length.Equals(0))
        {
            if (onFinish != null)
            {
                onFinish(new T[0]);
            }

            return null;
        }

        // The operation must exist before any action runs, since an action may call SetResult from
        // inside its own Run.
        var op = new Operation(actions.Length, onFinish);
        for (int i = 0; i < actions.Length; ++i)
        {
            // SetFields comes before Run so that results reported during Run land in the right
            // slot. Index i is also the position in the result array, so results keep the order of
            // the actions whatever order they finish in.
            actions[i].SetFields(op, i);
            actions[i].Run();
        }

        return op;
    }

    #endregion

    #region Internal methods

    /// <summary>
    /// Shared progress of 1 stored into an action's slot once that action has set its result.
    /// </summary>
    private static readonly FixedProgress One = new FixedProgress(1);

    #endregion

    #region Internal classes

    /// <summary>
    ///     非同期で処理を実行するアクションです。
    ///     複数のアクションをいちどに実行する(<see cref="MultipleAsyncOperation<T>.Run"/>) ことで
    ///     全ての処理が終了したことを知ることができます。
    /// </summary>
    public abstract class AsyncAction
    {
        /// <summary>
        /// Derived classes start their work here and report completion through SetResult; the whole
        /// operation completes only after every action has done so.
        /// </summary>
        public abstract void Run();

        #region Internal methods

        protected AsyncAction() { }

        /// <summary>
        ///     操作が完了した際の対象を保持するオブジェクトです。
        /// </summary>
        private MultipleAsyncOperation<T>.Operation operation;

        /// <summary>
        ///     複数アクションの集合体の管理番号
        /// </summary>
        private int index;

        /// <summary>
        ///     このオブジェクトの情報をセットします。
        ///     最初のインスタンス生成時には入力できないのでセッターを用意しています。
        ///     普段は使用しません。
        /// </summary>
        public void SetFields(MultipleAsyncOperation<T>.Operation operation, int index)
        {
            this.operation = operation;
            this.index = index;
        }

        /// <summary>
        ///     <see cref="Run"/> の結果をセットします。
        ///     通常は派生先のクラスで<see cref="Run"/> 終了時に取得した値を
        ///     引数として渡します。
        /// </summary>
        /// <param name="result">
        ///     最終的に <see cref="Operation.IsDone"/> が真になったときに
        ///     <see cref="MultipleAsyncOperation<T>.Run"/> に渡されます。
        /// </param>
        protected void SetResult(T result)
        {
            // Clearing the reference before reporting also makes later SetProgress calls from this
            // action do nothing.
            var op = this.operation;
            this.operation = null;
            op.SetResult(this.index, result);
        }

        /// <summary>
        ///     RunActionの進捗をセットします。
        ///     通常は派生先のクラスで<see cref="Run"/>
        ///     途中で取得した値を引数として渡します。
        /// </summary>
        /// <param name="progress"></param>
        protected void SetProgress(IProgress progress)
        {
            // Calls made before SetFields or after SetResult are ignored, because the operation
            // reference is null then.
            if (this.operation != null)
            {
                this.operation.SetProgress(this.index, progress);
            }
        }
        #endregion
    }

    public class Operation : IAsyncOperation
    {
        /// <summary>
        ///     <see cref="MultipleAsyncOperation<T>.Run"/> に渡された
        ///     終了時に呼ばれるコールバックを保持しています。
        /// </summary>
        private Action<T[]> onFinishCallback;

        /// <summary>
        ///     各<see cref="AsyncAction"/> が完了した際の返り値保持しています。
        /// </summary>
        private T[] results;

        /// <summary>
        ///     各<see cref="AsyncAction"/> の進捗を保持しています。
        /// </summary>
        private IProgress[] progresses;

        /// <summary>
        ///     残数の値を保持しています。
        ///     過剰に値を保持している <see cref="IProgress"/> クラスの
        ///     メモリを解放するために使います。
        /// </summary>
        private int counter;

        public Operation(int count, Action<T[]> onFinish)
        {
            this.onFinishCallback = onFinish;
            this.results = new T[count];
            this.progresses = new IProgress[count];

            // The counter starts at the number of actions and reaches zero only after that many
            // SetResult calls.
            this.counter = count;
        }

        #region AsyncOperation

        public bool IsDone { get; private set; }

        public float Progress
        {
            get
            {
                // This check must come first: after completion the progresses array is null and
                // the loop below would fail.
                if (this.IsDone)
                {
                    return 1f;
                }

                // Sums the values of non-null slots; slots with no progress reported yet count as
                // 0. Example: three actions, one finished (1) and one at 0.5, give 0.99 × 1.5 / 3
                // = 0.495.
                var progressLevel = 0.0f;
                var ps = this.progresses;

                foreach (var i in ps)
                {
                    if (i != null)
                    {
                        progressLevel += i.Value;
                    }
                }

                // 1.0にするまでにisDoneがtrueになる可能性があるので、それを考慮して1.0には到達しない値にしている。
                return 0.99f * progressLevel / ps.Length;
            }
        }
        #endregion

        public void SetProgress(int index, IProgress progress)
        {
            // The progresses array is null after completion, so late progress reports are dropped.
            if (this.progresses != null)
            {
                progresses[index] = progress;
            }
        }

        /// <summary>
        ///     各<see cref="AsyncAction"/> の完了時に呼び出されます。
        /// </summary>
        /// <param name="result">各<see cref="AsyncAction"/>が返してきた返り値</param>
        public void SetResult(int index, T result)
        {
            this.results[index] = result;
            this.progresses[index] = One;

            // Example: with three actions the counter goes 3, 2, 1, 0, and only the third
            // SetResult runs the finishing block.
            if (--this.counter == 0)
            {
                // The callback and results are moved into locals and the fields cleared before
                // invoking, so the callback runs once and the operation no longer holds the array.
                // IsDone is set only after the callback returns, so it still reads false inside
                // the callback.
                var finishEvent = this.onFinishCallback;
                var rs = this.results;
                this.onFinishCallback = null;
                this.results = null;
                if (finishEvent != null)
                {
                    finishEvent(rs);
                }

                this.IsDone = true;

                // ゼロになったら要らなくなるのでnullしておく
                this.progresses = null;
            }
        }
    }

    /// <summary>
    /// Immutable IProgress whose value is fixed at construction.
    /// </summary>
    private class FixedProgress : IProgress
    {
        public FixedProgress(float v)
        {
            this.Value = v;
        }

        public float Value { get; private set; }
    }

    /// <summary>
    ///     進捗を格納する
    /// </summary>
    public interface IProgress
    {
        /// <summary>
        /// Read by Operation.Progress and averaged across all actions.
        /// </summary>
        float Value { get; }
    }

    #endregion
}
