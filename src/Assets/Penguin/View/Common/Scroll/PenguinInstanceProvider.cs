/*
 * Gives a Jigbox scroll view its cells from a shared GameObjectPool. The pool is built for one
 * prefab with three callbacks that set the object inactive, active and inactive again. Generate
 * spawns cells and Dispose unspawns them. Setting Prefab swaps in a new pool that keeps the old
 * entry count.
 */
using Jigbox;
using Penguin.Pooling;
using UnityEngine;

namespace Penguin.View.Common.Scroll
{
	public class PenguinInstanceProvider : IInstanceProvider<GameObject>, IInstanceDisposer<GameObject>
	{
		private Pool pool;
		
		public PenguinInstanceProvider(GameObject prefab, int count)
		{
			pool = GameObjectPool.Instance.CreatePool(prefab, count, t => t.SetActive(false), t => t.SetActive(true), t => t.SetActive(false));
		}

		public GameObject Prefab
		{
			get { return pool.Source; }
			set
			{
				if (value == null)
				{
					PeLogger.Error("Invalid prefab used to create a pool.");
					return;
				}

				// Prefabs are compared by instance ID, and the old pool is removed from
				// GameObjectPool only when the prefab really changes.
				if (pool.Source.GetInstanceID() != value.GetInstanceID())
				{
					GameObjectPool.Instance.RemovePool(pool);
				}

				// The new pool reuses the old pool's EntryCount, so a pool built with count 10 is
				// rebuilt with 10 entries.
				pool = GameObjectPool.Instance.CreatePool(value, pool.EntryCount, t => t.SetActive(false), t => t.SetActive(true), t => t.SetActive(false));
			}
		}

		public GameObject Generate()
		{
			if (pool == null)
			{
				PeLogger.Error("Pool in Instance Provider is null when generate cells");
				return null;
			}

			return pool.Spawn();
		}

		public void Dispose(GameObject target)
		{
			if (target == null)
			{
				PeLogger.Error("Target gameobject is null when dispose.");
				return;
			}

			if (pool == null)
			{
				// isQuitting or NullRef.
				return;
			}
			// The target goes back to the current pool, which may be a different pool than the one
			// that spawned it if Prefab was changed in between.
			pool.Unspawn(target);
		}
	}
}
