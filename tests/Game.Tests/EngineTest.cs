using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Base of every test: a clean engine (all objects dropped, a fresh persistent data folder,
    /// PlayerPrefs read from it) before the test builds what its scene would hold.
    /// </summary>
    public abstract class EngineTest : IDisposable
    {
        private readonly string dataFolder;

        protected EngineTest()
        {
            dataFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dataFolder);
            Environment.SetEnvironmentVariable(Application.PersistentDataPathVariable, dataFolder);
            EngineLoop.Reset();
        }

        public void Dispose()
        {
            EngineLoop.Reset();
            Directory.Delete(dataFolder, true);
        }
    }
}
