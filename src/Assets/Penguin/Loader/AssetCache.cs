/*
 * Holds loaded assets in memory, one dictionary per asset type keyed by path, so repeated loads
 * can return an existing object. Each entry carries Tag bits: stores, and lookups with caching on,
 * OR the caller's tag into them. The static Clear and ClearAll methods reach every pool through
 * IPool and drop entries by tag bit, by path, or all except those sharing kept bits. Keep
 * accumulates bits that the next ClearAll(false) spares, and ClearAll resets them afterwards, so
 * Keep has to be called again before each ClearAll that should preserve anything.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Penguin.Loader
{
    /// <summary>
    /// アセット キャッシュ.
    /// </summary>
    public static class AssetCache
    {
        /// <summary>
        /// Pairs a cached object with the Tag bits of every caller that stored it or fetched it
        /// with caching on; in this class Tag only grows through OR.
        /// </summary>
        public class PoolEntry<T>
        {
            public PoolEntry(T value, Tag tag)
            {
                Value = value; Tag = tag;
            }
            public T   Value { get; private set; }
            public Tag Tag   { get; set;         }
        }

        /// <summary>
        /// Non-generic view of Pool&lt;T&gt;, so the static methods can clear pools of every type
        /// from one dictionary.
        /// </summary>
        private interface IPool
        {
            void Clear   (Tag  tag);
            void Clear   (IList<string> paths);
            void ClearAll(Tag  keepTag);
        }

        public class Pool<T> : IPool where T : class
        {
            /// <summary>
            /// One entry per path, so the first value stored for a path is the one that lookups
            /// return.
            /// </summary>
            private Dictionary<string, PoolEntry<T>> cache = new Dictionary<string, PoolEntry<T>>();

            /// <summary>
            /// キャッシュを取得.
            /// </summary>
            /// <returns>キャッシュ. 見付からなければ null.</returns>
            /// <param name="path">Path.</param>
            /// <param name="cacheFlag">Cache flag.</param>
            public T GetCache(string path, bool cacheFlag, Tag tag)
            {
                PoolEntry<T> entry;
                // On a hit the value is returned whether or not cacheFlag is set; only the tag
                // merge depends on it.
                if (cache.TryGetValue(path, out entry))
                {
                    if (cacheFlag) entry.Tag |= tag; return entry.Value;
                }
                return null;
            }

            /// <summary>
            /// キャッシュを設定.
            /// </summary>
            /// <param name="path">Path.</param>
            /// <param name="tag">Tag</param>
            /// <param name="value">Value.</param>
            public void SetCache(string path, Tag tag, T value)
            {
                PoolEntry<T> entry;
                // An existing path keeps its original value and only merges the new bits: stored
                // with bit value 1, then set with bit value 2, it ends with 3 and the first object
                // stays.
                if (cache.TryGetValue(path, out entry))
                    entry.Tag |= tag;
                else
                    cache.Add(path, new PoolEntry<T>(value, tag));
            }


            public void Clear(Tag tag)
            {
                // Keys are collected first because removing from a Dictionary while enumerating it
                // throws.
                var work = new List<string>();

                foreach (var pair in cache)
                {
                    // An entry goes if it shares any bit with tag, so an entry carrying several
                    // bits is dropped when any one of them is cleared.
                    if ((pair.Value.Tag & tag) != 0)
                    {
                        work.Add(pair.Key);
                    }
                }
                foreach (var key in work)
                {
                    cache.Remove(key);
                }
            }
            public void Clear(IList<string> paths)
            {
                foreach (var path in paths)
                {
                    // Paths not in this pool are ignored, since Remove just returns false.
                    cache.Remove(path);
                }
            }

            public void ClearAll(Tag keepTag)
            {
                // A zero keep mask empties the pool; otherwise only entries sharing no bit with
                // keepTag are removed.
                if (keepTag == 0)
                {
                    cache.Clear();
                }
                else
                {
                    var work = new List<string>();
        
                    foreach (var pair in cache)
                    {
                        if ((pair.Value.Tag & keepTag) == 0)
                        {
                            work.Add(pair.Key);
                        }
                    }
                    foreach (var key in work)
                    {
                        cache.Remove(key);
                    }
                }
            }
        }

        /// <summary>
        /// One pool per requested type, created on first GetPool; the key is the exact type, so
        /// Pool&lt;A&gt; and Pool&lt;B&gt; never share entries even when B derives from A.
        /// </summary>
        private static Dictionary<Type, IPool> pools   = new Dictionary<Type, IPool>();
        private static Tag                     keepTag = 0;

        /// <summary>
        /// Get<T> メソッド用キャッシュ プールを取得する.
        /// </summary>
        public static Pool<T> GetPool<T>() where T : class
        {
            var type = typeof(T);

            IPool pool;
            // The cast holds because each Type key is only ever added with a Pool<T> of that same
            // T.
            if (pools.TryGetValue(type, out pool))
            {
                return (Pool<T>)pool;
            }
            var newPool = new Pool<T>();
            pools.Add(type, newPool);
            return newPool;
        }

        /// <summary>
        /// 以降の ClearAll() についてタグの内容に従ってアセットを残すように指定する.
        /// </summary>
        public static void Keep(Tag tag)
        {
            // Bits accumulate across calls until ClearAll resets them.
            keepTag |= tag;
        }

        /// <summary>
        /// 指定したタグのアセットを破棄する.
        /// </summary>
        /// <param name="tag">Tag</param>
        public static void Clear(Tag tag)
        {
            foreach (var pool in pools.Values)
            {
                pool.Clear(tag);
            }
        }

        /// <summary>
        /// 指定したパスのアセットを破棄する.
        /// </summary>
        /// <param name="paths">パスのリスト。</param>
        public static void Clear(IList<string> paths)
        {
            foreach (var pool in pools.Values)
            {
                pool.Clear(paths);
            }
        }

        /// <summary>
        /// すべてのアセットを破棄する.
        /// </summary>
        /// <param name="ignoreTags">設定された Keep() を無効にしてすべて削除するかどうか。</param>
        /// <param name="callback">不要になったアセットのバンドルのアンロードが完了したとき呼び出されるコールバック。</param>
        public static void ClearAll(bool ignoreTags, Action callback)
        {
            foreach (var pool in pools.Values)
            {
                // ignoreTags true passes a zero mask, which empties every pool regardless of Keep.
                pool.ClearAll(ignoreTags ? (Tag) 0 : keepTag);
            }
            // Reset after the pass, so each Keep applies to a single ClearAll.
            keepTag = 0;

            // スクリプトが参照しなくなったリソースをアンロードする。
            Resources.UnloadUnusedAssets();

            // Called right away; the AsyncOperation returned by UnloadUnusedAssets is not waited
            // on, so unloading may still be in progress.
            callback();
        }
    }
}
