/*
 * In the editor, keeps one App in the scene that matches the selected game. When the choice
 * changes outside play mode, Update destroys any existing App. It then loads the prefab from
 * Resources and instantiates it under a new name. In play mode, both Awake's load and Update
 * return at once, so nothing is created at runtime.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GameAppBootstrapper : MonoBehaviour
{
    [SerializeField]
    public SlotsApp.GameNames _GameToBootstrap;
    
    private SlotsApp.GameNames _LastGameToBootstrap;

    [HideInInspector]
    public string GamePathName { get { return "SlotsApp_" + _GameToBootstrap.ToString(); } }
    
    private void Awake()
    {
        TryToLoadApp();
    }

    private void Update()
    {
        if (Application.isPlaying) {
            return;
        }

        // _LastGameToBootstrap changes only after a load attempt that finds a prefab or an
        // existing App. A missing prefab leaves it unchanged, so later Update calls try again.
        if (_LastGameToBootstrap != _GameToBootstrap)
        {
            if (HasApp())
            {
                DestroyImmediate(ExistingApp.gameObject);
                Debug.LogError("Destroyed old <Game>App");
            }
            TryToLoadApp();
        }
    }

    private void TryToLoadApp()
    {
        if (Application.isPlaying) {
            return;
        }

        if (!HasApp())
        {
            // For a game value Foo, this path is game/Foo/SlotsApp_Foo.
            string clubsBootstrapPath = "game/" + _GameToBootstrap.ToString() + "/" + GamePathName;
            GameObject clubsAppPrefab   = Resources.Load(clubsBootstrapPath) as GameObject;
            if (clubsAppPrefab == null) {
                Debug.LogError(this.gameObject + " tried to load a " + GamePathName + " for you, but no " + GamePathName 
                    + " prefab exists in game/" + GamePathName + "/ -- please move your <Game>App prefab to that location. -Dana :)");
                return;
            }

            GameObject prefabInstance  = Instantiate(clubsAppPrefab) as GameObject;
            // For game Foo, the instance is named "SlotsApp_FooApp (store copy)".
            prefabInstance.name        = GamePathName + "App (store copy)";
            Debug.LogError(this.gameObject + " loaded a " + prefabInstance.name + " for you! :)");
        }

        _LastGameToBootstrap = _GameToBootstrap;
    }

    private bool HasApp()
    {
        bool hasApp = false;
        if (null != ExistingApp)
        {
            hasApp = true;
        }
        return hasApp;
    }

    private App ExistingApp
    {
        get { return GameObject.FindObjectOfType<App>(); }
    }
}
