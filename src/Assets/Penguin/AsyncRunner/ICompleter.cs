namespace Penguin.AsyncRunner
{
    /// <summary>
    ///     1つの非同期処理を表すインタフェースです。<see cref="Runner"/> が実行します。
    /// </summary>
    public interface ICompleter
    {
        /// <summary>
        ///     処理が完了しているかどうか
        /// </summary>
        bool IsCompleted { get; }

        /// <summary>
        ///     処理が完了したときに呼ばれるコールバック
        /// </summary>
        System.Action OnCompleted { get; set; }

        /// <summary>
        ///     処理を開始します。
        /// </summary>
        void RunTask();
    }
}
