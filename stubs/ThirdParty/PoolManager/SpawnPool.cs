// Working replacement of PathologicalGames' SpawnPool, written for this project.
namespace PathologicalGames
{
    /// <summary>A pool made by PoolManager.Pools.Create, and its settings.</summary>
    public class SpawnPool
    {
        /// <summary>When true, spawned instances keep their own parent instead of going under the pool.</summary>
        public bool dontReparent;

        internal SpawnPool()
        {
        }
    }
}
