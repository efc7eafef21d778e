namespace Penguin
{
    /// <summary>
    ///     完了を待つことができる非同期処理を表すインタフェースです。
    /// </summary>
    public interface IAsyncOperation
    {
        /// <summary>
        ///     処理が完了しているかどうか
        /// </summary>
        bool IsDone { get; }

        /// <summary>
        ///     進捗 (0.0 ～ 1.0)
        /// </summary>
        float Progress { get; }
    }
}
