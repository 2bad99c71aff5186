using UnityEngine;

/// <summary>
/// Provide a way for us to encapsulate all the logic need for loading a level
/// </summary>
public class GameLevelLoadLogic
{
    /// <summary>
    /// These levels will have the slot scene separatly beloaded in them.
    /// </summary>
    private const string clubsSceneName = "ClubsScene";
    private const string scrapbooksSceneName = "ScrapbookScene";

    /// <summary>
    /// Get the currently loaded level from Unity3d
    /// </summary>
    private static string LoadedLevel
    {
        get
        {
            return Application.loadedLevelName;
        }
    }

    /// <summary>
    /// Execute a bunch of logic and updates that we want performed before the scene loads, so we don't
    /// have to sit around and wait for the scene to load before finishing.
    /// </summary>
    /// <param name="sceneName">The name of the scene we are about to load</param>
    public static void Execute(string sceneName = "")
    {
        // Leaving clubs or scrapbooks for any other scene removes the slot overlay. Moving between
        // those two keeps it.
        if (LoadedLevel == clubsSceneName || LoadedLevel == scrapbooksSceneName)
        {
            if (sceneName != clubsSceneName && sceneName != scrapbooksSceneName)
            {
                SlotsEngine.Instance.RemoveOverlay();
            }
        }

        // Entering clubs or scrapbooks adds the slot overlay, since those scenes load the slot
        // scene separately.
        if (sceneName == clubsSceneName || sceneName == scrapbooksSceneName)
        {
            SlotsEngine.Instance.AddOverlay();
        }

        // Records the scene being left, since the new one has not loaded yet.
        Game.lastSceneLoaded = LoadedLevel;
    }
}
