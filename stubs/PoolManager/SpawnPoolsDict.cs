// Plain stand-in for PoolManager (Path-o-logical Games): SpawnPoolsDict, the pools by name; the host creates them.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
    public class SpawnPoolsDict
    {
        private readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

        public SpawnPool this[string key]
        {
            get
            {
                SpawnPool pool;
                if (key == null || !pools.TryGetValue(key, out pool) || pool == null)
                {
                    throw new KeyNotFoundException("PoolManager: no spawn pool named '" + key + "'");
                }
                return pool;
            }
        }

        // Host-facing: makes a GameObject named poolName + "Pool" holding a SpawnPool and registers it under poolName.
        public SpawnPool Create(string poolName)
        {
            GameObject go = new GameObject(poolName + "Pool");
            SpawnPool pool = go.AddComponent<SpawnPool>();
            pool.poolName = poolName;
            pools[poolName] = pool;
            return pool;
        }

        internal void Remove(SpawnPool pool)
        {
            SpawnPool registered;
            if (pool.poolName != null && pools.TryGetValue(pool.poolName, out registered) && ReferenceEquals(registered, pool))
            {
                pools.Remove(pool.poolName);
            }
        }

        internal void Clear()
        {
            pools.Clear();
        }
    }
}
