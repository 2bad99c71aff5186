using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GameTests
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
            UnityEngine.Random.seed = 0; // the start's random picks (daily goals) the same in every run
        }

        public void Dispose()
        {
            EngineLoop.Reset();
            Directory.Delete(dataFolder, true);
        }

        /// <summary>The app container as the start builds it, run until the app has started.</summary>
        protected static SlotsApp StartApp()
        {
            GameObject container = new GameObject("App");
            SlotsApp app = container.AddComponent<SlotsApp>();
            Assert.True(EngineLoop.RunUntil(() => App.appStarted, 10));
            return app;
        }

        /// <summary>The game UI with the credits and experience display, as the lobby scene holds it.</summary>
        protected static void GameUI()
        {
            GameObject ui = new GameObject("GameUI");
            ui.SetActive(false);
            ui.AddComponent<PlayerScore>();
            SliderParticleEffect expEffect = ui.AddComponent<SliderParticleEffect>();
            expEffect.particles = ui.AddComponent<ParticleSystem>();
            GameControlUI controls = ui.AddComponent<GameControlUI>();
            controls.expSliderEffect = expEffect;
            controls.expSlider = ui.AddComponent<UISlider>();
            ui.SetActive(true);
        }

        /// <summary>Records the notifications it observes, with the frame each came in.</summary>
        protected class NotificationRecorder : MonoBehaviour
        {
            public readonly List<string> received = new List<string>();
            public readonly List<int> frames = new List<int>();

            public static NotificationRecorder Observe(params string[] names)
            {
                NotificationRecorder recorder = new GameObject("recorder").AddComponent<NotificationRecorder>();
                foreach (string name in names)
                {
                    NotificationCenter.DefaultCenter.AddObserver(recorder, name);
                }
                return recorder;
            }

            private void Record(string name)
            {
                received.Add(name);
                frames.Add(Time.frameCount);
            }

            private void OnDataReady() { Record("OnDataReady"); }
            private void OnServerSync() { Record("OnServerSync"); }
            private void UpdatePlayerStats() { Record("UpdatePlayerStats"); }
            private void ShowOutOfCredits() { Record("ShowOutOfCredits"); }
            private void OnLevelUp() { Record("OnLevelUp"); }
        }
    }
}
