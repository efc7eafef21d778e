namespace Jackpot
{
    /// <summary>
    ///     キーごとに値を保持する入れ物です。ダイアログやシーンへのパラメータの受け渡しに使います。
    /// </summary>
    public interface IMemory
    {
        void Set(string key, object value);

        void Set<T>(string key, T value);

        object Get(string key);

        T Get<T>(string key);

        T Get<T>(string key, T defaultValue);

        bool TryGet<T>(string key, out T value);

        bool Contains(string key);

        bool ContainsKey(string key);

        bool Remove(string key);

        void RemoveAll();
    }
}
