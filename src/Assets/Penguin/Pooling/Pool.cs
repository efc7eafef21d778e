/*
 * Keeps reusable instances of a prefab so spawning can hand out an idle copy instead of
 * instantiating every time. A static registry maps each pool's Guid to the pool and holds one pool
 * per source object. CreatePool either builds a new pool GameObject or tops up the existing one.
 * Each pool tracks PoolEntry objects with a Using flag. Spawn picks or creates an idle entry,
 * Unspawn reparents it back and clears the flag, and both first drop entries whose instance was
 * destroyed elsewhere.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Penguin.Pooling
{
    public class Pool : MonoBehaviour
    {

        #region Properties

        public GameObject Source { get; private set; }
        public Guid Id { get; private set; }
        public string Name { get; private set; }
        public int EntryCount
        {
            get { return this.entries.Count; }
        }

        public int UsableEntryCount
        {
            get { return this.entries.Values.Count(x => x.Using == false); }
        }

        #endregion

        #region Fields

        private static Dictionary<Guid, Pool> pools = new Dictionary<Guid, Pool>();
        private Dictionary<Guid, PoolEntry> entries = new Dictionary<Guid, PoolEntry>();
        private Action<GameObject> onInitialize;
        private Action<GameObject> onSpawn;
        private Action<GameObject> onUnspawn;

        #endregion

        #region Public - Static

        public static Pool CreatePool(Transform parent, GameObject source, int count
        , Action<GameObject> onInitialize, Action<GameObject> onSpawn, Action<GameObject> onUnspawn)
        {
            if (source == null)
            {
                PeLogger.Error("Invalid prefab received when setup this pool");
                return null;
            }

            // Matches by instance ID, so a second call with the same prefab reuses its pool and
            // ignores the callbacks passed on that call.
            var pool = pools.Values.FirstOrDefault(x => x.Source.GetInstanceID() == source.GetInstanceID());
            if (pool == null)
            {
                var poolName = "Pool: (" + source.name + ")";
                var newobj = new GameObject(poolName);
                newobj.transform.SetParent(parent, false);

                pool = newobj.AddComponent<Pool>();

                // Callbacks are assigned before Initialize because PrepareEntries fires
                // onInitialize for each prewarmed instance.
                pool.onInitialize = onInitialize;
                pool.onSpawn = onSpawn;
                pool.onUnspawn = onUnspawn;

                pool.Initialize(poolName, source, count);
                pools.Add(pool.Id, pool);

                return pool;
            }

            // Only grows the pool: count 5 on a pool with 3 entries instantiates 2 more, while
            // count 2 instantiates none.
            pool.PrepareEntries(count);
            return pool;
        }

        public static void RemovePool(Pool target)
        {
            if (target == null)
            {
                PeLogger.Error("Target pool shouldn't be null");
                return;
            }

            if (pools.ContainsKey(target.Id))
            {
                pools.Remove(target.Id);
                // Destroying the GameObject triggers OnDestroy, which disposes the pool's entries.
                GameObject.Destroy(target.gameObject);
            }
        }

        public static void RemoveAllPools()
        {
            foreach (var pool in pools.Values)
            {
                GameObject.Destroy(pool.gameObject);
            }
            pools.Clear();
        }

        #endregion

        #region Public

        public GameObject Spawn(Transform parent = null)
        {
            // Runs first so that an entry whose instance was destroyed outside the pool is neither
            // handed out nor matched.
            ExcludeDeletedInstances();

            var entry = entries.Values.FirstOrDefault(x => x.Using == false);
            if (entry == null)
            {
                // With no idle entry the pool grows by one; unlike prewarmed entries, this
                // instance is not parented under the pool unless a parent is passed.
                entry = new PoolEntry(GameObject.Instantiate(Source));
                entries.Add(entry.Id, entry);

                this.onInitialize.NullSafeInvoke(entry.Instance);
            }

            entry.Using = true;
            if (parent != null)
            {
                entry.Instance.transform.SetParent(parent, false);
            }

            this.onSpawn.NullSafeInvoke(entry.Instance);
            return entry.Instance;
        }

        public void Unspawn(GameObject target)
        {
            ExcludeDeletedInstances();

            foreach (var entry in entries.Values)
            {
                // Only an in-use entry with the same instance ID is returned, so unspawning twice
                // or passing a foreign object falls through to the error log.
                if (entry.Using == false || entry.Instance.GetInstanceID() != target.GetInstanceID())
                {
                    continue;
                }

                // Parked back under the pool's own GameObject, keeping its local transform values.
                entry.Instance.transform.SetParent(this.transform, false);
                entry.Using = false;
                this.onUnspawn.NullSafeInvoke(entry.Instance);
                return;
            }

            PeLogger.Error("Unspawn failed: unrecognized game object");
        }

        #endregion

        #region Update Methods

        private void Initialize(string poolName, GameObject source, int count)
        {
            // Guards against initializing a pool twice, since a set Source means it already has an
            // Id and entries.
            if (this.Source != null)
            {
                PeLogger.Error("This pool is being used");
                return;
            }

            this.Id = Guid.NewGuid();
            this.Name = poolName;
            this.Source = source;

            PrepareEntries(count);
        }

        private void PrepareEntries(int count)
        {
            var countToInstantiate = count - this.EntryCount;
            for (var i = 0; i < countToInstantiate; i++)
            {
                var newObj = new PoolEntry(GameObject.Instantiate(Source));
                newObj.Instance.transform.SetParent(this.transform, false);
                entries.Add(newObj.Id, newObj);
                this.onInitialize.NullSafeInvoke(newObj.Instance);
            }
        }

        private void Cleanup()
        {
            foreach (var entry in entries)
            {
                entry.Value.Dispose();
            }
            entries.Clear();
        }

        private void ExcludeDeletedInstances()
        {
            // ToArray snapshots the matches so entries can be removed while iterating; Instance ==
            // null relies on Unity's destroyed-object check.
            var deletedIds = entries.Where(x => x.Value.Instance == null).ToArray();
            foreach (var id in deletedIds)
            {
                id.Value.Dispose();
                entries.Remove(id.Key);
            }
        }

        #endregion

        #region Events
        void OnDestroy()
        {
            Cleanup();
        }
        #endregion
    }
}
