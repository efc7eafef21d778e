using System;
using UnityEngine;

namespace Penguin.Pooling
{
    /// <summary>
    /// Scene-bound singleton that parents new pools under its own transform and destroys every
    /// registered pool when it finishes.
    /// </summary>
    public class GameObjectPool : SingletonMonoBehaviour<GameObjectPool>
    {
        protected override bool DontDestroyOnLoad
        {
            get
            {
                return false;
            }
        }

        public Pool CreatePool(GameObject source, int count = 1, Action<GameObject> onInitialize = null
        , Action<GameObject> onSpawn = null, Action<GameObject> onUnspawn = null)
        {
            // Uses the singleton's transform rather than this one's, so pools always sit under
            // Instance.
            return Pool.CreatePool(GameObjectPool.Instance.transform, source, count, onInitialize, onSpawn, onUnspawn);
        }

        public void RemovePool(Pool target)
        {
            Pool.RemovePool(target);
        }

        protected override void OnFinish()
        {
            Pool.RemoveAllPools();
        }
    }
}
