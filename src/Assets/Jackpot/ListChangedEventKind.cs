namespace Jackpot
{
    /// <summary>
    ///     <see cref="BindableList{T}"/> の変更の種類
    /// </summary>
    public enum ListChangedEventKind
    {
        Add,
        Remove
    }
}
