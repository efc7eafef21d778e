using System.Collections.Generic;

namespace Jackpot
{
    /// <summary>
    ///     <see cref="IMemory"/> の標準実装です。
    /// </summary>
    public class Memory : IMemory
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public void Set(string key, object value)
        {
            this.values[key] = value;
        }

        public void Set<T>(string key, T value)
        {
            this.values[key] = value;
        }

        public void Set(string key, System.Action value)
        {
            this.values[key] = value;
        }

        public object Get(string key)
        {
            object value;
            return this.values.TryGetValue(key, out value) ? value : null;
        }

        public T Get<T>(string key)
        {
            return this.Get(key, default(T));
        }

        public T Get<T>(string key, T defaultValue)
        {
            object value;
            if (!this.values.TryGetValue(key, out value))
            {
                return defaultValue;
            }
            return (T)value;
        }

        public bool TryGet<T>(string key, out T value)
        {
            object stored;
            if (this.values.TryGetValue(key, out stored) && (stored is T || stored == null && default(T) == null))
            {
                value = (T)stored;
                return true;
            }
            value = default(T);
            return false;
        }

        public bool Contains(string key)
        {
            return this.values.ContainsKey(key);
        }

        public bool ContainsKey(string key)
        {
            return this.values.ContainsKey(key);
        }

        public bool Remove(string key)
        {
            return this.values.Remove(key);
        }

        public void RemoveAll()
        {
            this.values.Clear();
        }
    }
}
