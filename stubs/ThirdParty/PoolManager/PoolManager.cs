// Working replacement of PathologicalGames' PoolManager, written for this project.
namespace PathologicalGames
{
    /// <summary>The pools of the game, by name.</summary>
    public static class PoolManager
    {
        public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
    }
}
