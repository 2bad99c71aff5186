using System;
using UnityEngine;

/// <summary>
/// Starts the game as the engine would: the scene root with the App container, then the player
/// loop until the app has started and its data is ready; prints the player's credits and level.
/// </summary>
public static class Program
{
    private class DataReadyWatcher : MonoBehaviour
    {
        public bool ready;

        private void OnDataReady()
        {
            ready = true;
        }
    }

    public static int Main()
    {
        GameObject watcherObject = new GameObject("DataReadyWatcher");
        DataReadyWatcher watcher = watcherObject.AddComponent<DataReadyWatcher>();
        NotificationCenter.DefaultCenter.AddObserver(watcher, "OnDataReady");

        new GameObject("Language").AddComponent<SetLangugeFromOS>();
        GameObject container = new GameObject("App");
        container.SetActive(false);
        container.AddComponent<SlotsApp>().game = SlotsApp.GameNames.BibleSlots;
        container.SetActive(true);

        if (!EngineLoop.RunUntil(() => App.appStarted && watcher.ready, 600))
        {
            Console.Error.WriteLine("The app did not start.");
            return 1;
        }
        Console.WriteLine("Started " + SlotsApp.GameName + ": credits " + App.Player.credits + ", level " + App.Player.level);
        return 0;
    }
}
