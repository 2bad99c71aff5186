/*
 * Swaps the slot machine's symbol art for each level. LoadAtlases takes a symbol atlas from the
 * level definition, from Resources or from a downloaded asset bundle. It then points the shared
 * reference atlas at that atlas, so every sprite that uses the reference draws from the level's
 * art. ClearReplacementAtlases undoes that redirect. The static Instance finds the scene's loader,
 * and loadedFromMenu is a static flag that LevelManager.StartTransitionToLevel sets before the
 * scene load. LoadTextureFromBundle is a separate lookup for single textures that tries Resources
 * before editor asset paths or bundles.
 */
using System;
using UnityEngine;

public class LevelAtlasLoader : MonoBehaviour
{
	//variables
	public static bool loadedFromMenu = false;		//so the slot game knows if it needs to do the load screen present sequence or not
													//the load screen will dissapear on its own if this is false

	public UIAtlas symbolsReferenceAtlas;			//reference to material symbol atlas we are replacing (e.g. slots_symbols)
	private GameObject symbolsReplacementAtlas;		//game object with atlas on it we are replacing the reference symbol atlas with (e.g. blueprint_symbols)

	[Serializable]
	public class SlotGameDefaultLevelSettings
	{
		public bool disableSymbolSwapInEditor;
	}
	public SlotGameDefaultLevelSettings defaultLevelInEditor;

	public static bool portraitScreen = false;
	/// <summary>
	/// Filled in Init from Screen.orientation when the component wakes; the height and width below
	/// take Screen's size when the component is constructed.
	/// </summary>
	private ScreenOrientation lastScreenOrientation;
	private int lastScreenHeight = Screen.height;
	private int lastScreenWidth = Screen.width;

	//properties

	//singleton
	static LevelAtlasLoader _instance = null;

	public static LevelAtlasLoader Instance
	{
		get
		{
			// The scene is searched only on first use or after the cached object is destroyed; if
			// none exists it logs and returns null, so callers must cope with null.
			if (_instance == null)
			{
				_instance = (LevelAtlasLoader) GameObject.FindObjectOfType(typeof(LevelAtlasLoader));

				if (_instance == null)
				{
					Debug.Log("No LevelAtlasLoader present in " + Application.loadedLevelName);
				}
			}
			return _instance;
		}
	}

	//functions
	public void Awake()
	{
		Init();
	}

	public void Init ()
	{
		lastScreenOrientation = Screen.orientation;
	}

	/// <summary>
	/// With no definition passed, names, the custom atlas and the download flag come from
	/// LevelManager.CurrentLevel; otherwise from the definition passed in.
	/// </summary>
	public void LoadAtlases(LevelDefinition levelDefinitionToLoad = null)
	{
		// Suffix appended to the level name to form the atlas asset name, e.g. level "Farm" gives
		// "Farm_symbols".
		string symbolsName = "_symbols";

		string levelName = string.Empty;
		string bgSetName = string.Empty;
		bool downloadOnly = false;

		if (levelDefinitionToLoad == null)
		{
			// levelName is still empty here, so this returns early only when no LevelManager can
			// be found or created.
			if (levelName == string.Empty && LevelManager.Instance == null)
			{
				Debug.LogError("Level manager is null"); 
				return;
			}

			else
			{
				levelName = LevelManager.CurrentLevel.levelName;
				bgSetName = LevelManager.CurrentLevel.backgroundSetName;
				downloadOnly = LevelManager.CurrentLevel.downloadOnly;
			}

		}
		else
		{
			levelName = levelDefinitionToLoad.levelName;
			// A passed definition derives its background set name from the level name, e.g. "Farm"
			// gives "Farm_BG".
			bgSetName = levelName + "_BG";
			downloadOnly = levelDefinitionToLoad.downloadOnly;
		}


		// Same source as the names above: the passed definition, else the current level.
		LevelDefinition atlasLevel = (levelDefinitionToLoad != null) ? levelDefinitionToLoad : LevelManager.CurrentLevel;
		bool bCustomAtlas = atlasLevel.symbolsAtlas != null;

		// An atlas linked on the definition is used only for levels shipped with the client;
		// download-only levels always go through LoadAsset, which reads the editor folders or the
		// bundle named after the level.
		if ( bCustomAtlas && !downloadOnly )
		{
			symbolsReplacementAtlas = atlasLevel.symbolsAtlas.gameObject;
		}
		else
		{
			symbolsReplacementAtlas = LoadAsset(levelName, levelName + symbolsName, downloadOnly);
		}

		if (symbolsReplacementAtlas == null)
		{
			Debug.LogError("Could not load atlas " + levelName + "_symbols");
			return;
		}

		UIAtlas replacementAtlas = symbolsReplacementAtlas.GetComponent(typeof(UIAtlas)) as UIAtlas;

		// Atlases from bundles get the unlit transparent UI shader from Resources; if that shader
		// fails to load, the material keeps its own.
		if (downloadOnly)
		{
			Shader uiUnlitShader = Resources.Load("Shaders/Unlit - Transparent Colored", typeof(Shader)) as Shader;

			if (uiUnlitShader)
			{
				replacementAtlas.spriteMaterial.shader = uiUnlitShader;
			}
		}

		// Redirects the shared reference atlas, so every sprite that uses it draws from the
		// level's atlas without being changed itself.
		symbolsReferenceAtlas.replacement = replacementAtlas;

		if (null == replacementAtlas || null == replacementAtlas.texture)
		{
			Debug.LogError("Error, " + levelName + " atlas is null in some way. This null was happening in Slots! while Sam was trying to load Clubs from lobby.");
		}
		else if (replacementAtlas.texture.width != replacementAtlas.texture.height)
		{
			Debug.Log ("Warning, " + levelName + " atlas (" + replacementAtlas.texture.width + "x" + replacementAtlas.texture.height +
				") is not square! Please make it square to ensure it can be compressed on iOS");
		}
	}

	/// <summary>
	/// Does nothing unless LoadAtlases found an atlas; otherwise it drops the redirect and the
	/// reference atlas's material.
	/// </summary>
	public void ClearReplacementAtlases()
	{
		if (symbolsReplacementAtlas != null)
		{
			symbolsReferenceAtlas.replacement = null;
			symbolsReferenceAtlas.spriteMaterial = null;
		}
	}

	/// <summary>
	/// Download-only assets come from prefab paths in the editor (game folder first, then the
	/// Umbrella folder) and from the bundle named bundleName at runtime; other assets come from
	/// Resources under atlas/&lt;game&gt;/. errorOnNull only silences the error logs, and the
	/// editor branch returns null without logging.
	/// </summary>
	private GameObject LoadAsset(string bundleName, string assetName, bool downloadOnly, bool errorOnNull = true)
	{
		GameObject go = null;

		if (downloadOnly)
		{
			if (Application.isEditor)
			{
				go = Resources.LoadAssetAtPath("Assets/Game/Art/Machines/MachineAtlases/" + SlotsApp.getGame().ToString() + "/" + assetName + ".prefab", typeof(GameObject)) as GameObject;
                if (go == null)
                {
                    go = Resources.LoadAssetAtPath("Assets/Game/Art/Machines/Umbrella/" + assetName + ".prefab", typeof(GameObject)) as GameObject;
                }

				return go;
			}

            // The bundle must already have been fetched by LoadRemoteAsset; a missing bundle
            // returns null.
            AssetBundle assetBundle = LoadRemoteAsset.Instance.GetBundle(bundleName);
            if (assetBundle == null)
            {
                if (errorOnNull)
                {
                    Debug.LogError("Loading " + assetName + " stopped because is null.");
                }

                return null;
            }

            return assetBundle.Load(assetName, typeof(GameObject)) as GameObject;
		}

		string newPath = "atlas/" + SlotsApp.getGame().ToString() + "/" + assetName;
		go = Resources.Load(newPath, typeof(GameObject)) as GameObject;

		if (go != null)
		{
			return go;
		}

		if (errorOnNull)
		{
			Debug.LogError("Loading " + newPath + " stopped because is null.");
		}

		return null;
    }

    /// <summary>
    /// Resources under atlas/&lt;game&gt;/ are tried first for every texture; only when that fails
    /// and isDownloadable is true does it look in editor assets or the bundle, returning null when
    /// nothing is found.
    /// </summary>
    public Texture LoadTextureFromBundle(string bundleName, string textureName, bool isDownloadable)
    {
        string newPath = "atlas/" + SlotsApp.getGame().ToString() + "/" + textureName;
        Texture tx = Resources.Load(newPath) as Texture;
        if (tx != null)
        {
            return tx;
        }

        if (tx == null && isDownloadable)
        {
            // Keeps only the last path segment, e.g. "logos/Farm_logo" becomes "Farm_logo",
            // because the editor folders and the bundle are looked up by bare name.
            string[] split = textureName.Split('/');
            if (1 < split.Length)
            {
                textureName = split[split.Length - 1];
            }
            
            if (Application.isEditor)
            {
                newPath = "Assets/Game/Art/Machines/MachineAtlases/" + SlotsApp.getGame().ToString() + "/" + textureName;
                // The Umbrella game keeps its textures in its own folder with an "_Umbrella"
                // suffix on the file name.
                if (SlotsApp.getGame() == SlotsApp.GameNames.Umbrella)
                {
                    newPath = "Assets/Game/Art/Machines/" + SlotsApp.getGame().ToString() + "/" + textureName + "_Umbrella";
                }

                // A .png is tried before a .psd of the same name.
                tx = Resources.LoadAssetAtPath(newPath + ".png", typeof(Texture)) as Texture;
                if (tx == null)
                {
                    tx = Resources.LoadAssetAtPath(newPath + ".psd", typeof(Texture)) as Texture;
                }
                
                if (tx == null)
                {
                    Debug.LogError("Texture not in downloads??? " + newPath);
                    return tx;
                }

                return tx;
            }

            AssetBundle assetBundle = LoadRemoteAsset.Instance.GetBundle(bundleName);
            if (assetBundle == null)
            {
                Debug.Log("LoadTextureFromBundle " + bundleName + " stopped because asset bundle is null.");
                return tx;
            }
            
            tx = assetBundle.Load(textureName, typeof(Texture)) as Texture;
            if (tx != null)
            {
                return tx;
            }
        }

        return tx;
    }
}
