// Working replacement of PathologicalGames' SpawnPoolsDict, written for this project.
using System.Collections.Generic;

namespace PathologicalGames
{
    /// <summary>The pools by name; creating a pool under a name already used replaces the old one.</summary>
    public class SpawnPoolsDict
    {
        private readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

        public SpawnPool Create(string poolName)
        {
            SpawnPool pool = new SpawnPool();
            pools[poolName] = pool;
            return pool;
        }
    }
}
