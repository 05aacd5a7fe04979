// Plain stand-in for PoolManager (Path-o-logical Games): the registry of spawn pools, by pool name.
using UnityEngine;

namespace PathologicalGames
{
    public static class PoolManager
    {
        private static readonly SpawnPoolsDict pools = new SpawnPoolsDict();

        static PoolManager()
        {
            Engine.OnReset += () => pools.Clear();
        }

        public static SpawnPoolsDict Pools
        {
            get { return pools; }
        }
    }
}
