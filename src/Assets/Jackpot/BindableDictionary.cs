using System.Collections.Generic;

namespace Jackpot
{
    /// <summary>
    ///     キーと値の組を持つ辞書です。
    /// </summary>
    public class BindableDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
    }
}
